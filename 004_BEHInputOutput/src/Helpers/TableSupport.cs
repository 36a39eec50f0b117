/*
 * Turns a table sideways: each input column becomes one output row whose first cell holds the
 * column name and whose following cells hold that column's value from each input row in order, all
 * as strings.
 */
using System.Collections.Generic;
using System.Data;

namespace BEHInputOutput.Helpers
{
    class TableSupport
    {
        /// <summary>
        /// Transposes a DataTable.  Expects a DateTable with one row.
        /// </summary>
        /// <param name="inputTable"></param>
        public static DataTable Transpose(DataTable inputTable, List<string> newColumnNames)
        {
            DataTable outputTable = new DataTable();

            foreach (string col in newColumnNames)
            {
                outputTable.Columns.Add(col, typeof(string));
            }
            
            foreach (DataColumn column in inputTable.Columns)
            {
                DataRow newRow = outputTable.NewRow();
                newRow[0] = column.ColumnName.ToString();
                // newColumnNames needs one entry more than the input has rows, because j reaches
                // the row count.
                int j = 1;
                foreach (DataRow row in inputTable.Rows)
                {
                    // A DBNull cell becomes an empty string.
                    newRow[j] = row[column.ColumnName].ToString();
                    j++;
                }
                outputTable.Rows.Add(newRow);
            }

            return outputTable;
        }
    }
}

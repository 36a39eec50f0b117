/*
 * Holds one saved grouping of the history grid and converts it to and from a
 * "G;column;index;direction" line, so Parse and ToSerializationString round-trip the same three
 * numbers.
 */
using System;

namespace NorroTec.Model {
	public class GroupConfiguration {
        public int ColumnUID { get; set; }

        public int Direction { get; set; }

        public int Index { get; set; }
        
        /// <summary>
        /// Blank or non-"G;" lines are rejected here; fewer than four pieces or a non-numeric piece
        /// throws from indexing or int.Parse instead.
        /// </summary>
        public static GroupConfiguration Parse(string line) {
            if (string.IsNullOrWhiteSpace(line) || !line.StartsWith("G;"))
                throw new ArgumentException("Not a valid group configuration definition: '" + line + "'");

            //G;colId;index;direction
            var pieces = line.Split(';');
            var output = new GroupConfiguration {
												ColumnUID = int.Parse(pieces[1]),
												Index = int.Parse(pieces[2]),
												Direction = int.Parse(pieces[3])
                                            };

            return output;
        }

        public string ToSerializationString() {
            return String.Format("G;{0};{1};{2}", this.ColumnUID, this.Index, this.Direction);
        }

    }
}

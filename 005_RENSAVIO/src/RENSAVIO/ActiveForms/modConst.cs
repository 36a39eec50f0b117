/*
 * Holds the user-facing strings and option enums for the visit forms. TC_ constants are short
 * message-box captions and TX_ constants are the message bodies; ModShared.CheckSecurity, for
 * instance, uses TC_ERR_PERMISSIONS as its caption. A few values end in a space or colon so that
 * callers can append a subject. The enums fix the numbers used for chief-complaint category, code
 * type, event type and problem filter.
 */
using System;



using System.Windows.Forms;



namespace RENSAVIO.ActiveForms

{
  /// <summary>
  /// Holds only constants and nested enums, so creating an instance adds nothing.
  /// </summary>
  public class ModConst
  {
    private const string VB_Name = "ModConst";
    //3.  Create Constants Module for Local Constants.

    public const string TC_ADD_CAT = "Add Category?";
    /// <summary>
    /// Captions are kept short for title bars; where a full explanation exists, it is the TX_
    /// constant with a similar name.
    /// </summary>
    public const string TC_BAD_DATA = "Erroneous Data";
    public const string TC_BAD_DATE = "Invalid Date";
    public const string TC_BAD_DATE_DOB = "Invalid Before DOB";
    public const string TC_BAD_ENTRY = "Invalid Entry";
    public const string TC_BAD_HIST_DATE = "Invalid Historical Date";
    public const string TC_BAD_OBJ = "Objective Too Long";
    public const string TC_BAD_READING = "Invalid Reading";
    public const string TC_BAD_VALUE = "Invalid Value";
    public const string TC_CMNT_TOO_LONG = "Comment Too Long";
    public const string TC_CMNT_TOO_SHORT = "Comment Too Short";

    /// <summary>
    /// Confirmation captions, meant to pair with yes/no prompts such as TX_CNFM_ENT_DEL or
    /// TX_CNFM_HF_DEL.
    /// </summary>
    public const string TC_CNFM_CC_DEL = "Delete Chief Complaint?";
    public const string TC_CNFM_ENTS_DEL = "Delete Entries?";
    public const string TC_CNFM_ENT_DEL = "Delete Entry?";
    public const string TC_CNFM_HF_DEL = "Delete Health Factor?";
    /// <summary>
    /// Unlike its neighbours, this caption is a full question rather than a title.
    /// </summary>
    public const string TC_CNFM_RESET_FREQ = "Do you want to reset the frequency values to zero for all items in this pick list?";
    public const string TC_CPT_TOPIC_MISSING = "CPT or Topic Missing";
    public const string TC_ERR_PERMISSIONS = "Insufficient Permissions";
    public const string TC_ERR_SYSTEM = "System Error";
    public const string TC_NO_ACTIVE_VISIT = "Active Visit Not Selected";
    public const string TC_NO_DELETE = "Cannot Delete";
    public const string TC_NO_EXAM = "Exam not Selected";
    public const string TC_NO_FUTURE_DATE = "Invalid Future Date";
    public const string TC_NO_HF = "Health Factor not Selected";
    public const string TC_NO_ICD_TOPIC = "ICD or Topic Missing";
    public const string TC_NO_ITEM = "Item Not Selected";
    public const string TC_NO_LOC_DATE = "Location or Date Missing";
    public const string TC_NO_NARR = "Missing Narrative";
    public const string TC_NO_REC = "No Records";
    public const string TC_NO_REF_TYPE = "Refusal Type not Selected";
    public const string TC_NO_ROW = "Row Not Yet Selected";
    public const string TC_NO_SEARCH = "Nothing to Search";
    public const string TC_NO_SEARCH_TERM = "No Search Term";
    public const string TC_NO_SEL_TYPE = "Type Not Selected";
    public const string TC_NO_TOPIC = "No Topic Selected";
    public const string TC_NO_TYPE = "Type Missing";
    /// <summary>
    /// Ends with a space so a provider name can be appended directly.
    /// </summary>
    public const string TC_PRI_PRV = "Primary Provider: ";
    public const string TC_SEL_CAT = "Select Category";
    public const string TC_SEL_ENTRY = "Select Entry";
    public const string TC_SEL_ITEM = "Select Item";
    public const string TC_SEL_POV = "Select POV";
    public const string TC_SEL_PROC = "Select Procedure";
    public const string TC_SEL_PRV_CLN = "Select Provider or Clinic";
    public const string TC_SEL_TOPIC = "Select Topic";

    /// <summary>
    /// Date validation bodies; the DOB and future-date texts pair with TC_BAD_DATE_DOB and
    /// TC_NO_FUTURE_DATE.
    /// </summary>
    public const string TX_BAD_DATE_DOB = "The date cannot be before the patient's birth date.";
    public const string TX_BAD_DATE_FUTURE = "The date cannot be in the future.";
    public const string TX_BAD_DATE_NOFUTURE = "The date must be in the past.";
    public const string TX_BAD_NARR_CHAR = "The first character of the narrative is invalid.";
    /// <summary>
    /// The stated 0 to 14 millimetre range agrees with TX_ERR_MAX_READING's limit of less than 15
    /// mm, so change both together.
    /// </summary>
    public const string TX_BAD_READING = "The reading must be between 0 and 14 millimeters.";
    public const string TX_CMNT_TOO_SHORT = "Comment must be longer than 1 character.";
    /// <summary>
    /// Prefix ending in a space; callers append the rest of the question.
    /// </summary>
    public const string TX_CNFM = "Are you sure you want to ";
    public const string TX_CNFM_CC_DEL = "Are you sure you want to delete the chief complaint?";
    /// <summary>
    /// Also a prefix: the description of the item being deleted follows the trailing space.
    /// </summary>
    public const string TX_CNFM_DEL = "Are you sure you want to delete the ";
    public const string TX_CNFM_ENT_DEL = "Are you sure you want to delete the selected entry?";
    public const string TX_CNFM_HF_DEL = "Are you sure you wish to delete the health factor?";
    /// <summary>
    /// Prefix: the link text follows the colon and space.
    /// </summary>
    public const string TX_CNFM_LINK_DEL = "Are you sure you want to delete the link: ";
    public const string TX_CNFM_PROC_DEL = "Are you sure you want to delete the procedure entry?";
    public const string TX_CNFM_SELS_DEL = "Are you sure you want to delete the selected entries?";
    public const string TX_ERR_MAX_READING = "If the result is negative, the reading must be less than 15 mm.";
    /// <summary>
    /// Same text as TC_ERR_PERMISSIONS, so the caption and the body read identically when shown
    /// together.
    /// </summary>
    public const string TX_ERR_PERMISSIONS = "Insufficient Permissions";
    public const string TX_NOTE_FREQ = "Note: the frequency values are either populated by a query or incremented when an item is added to a visit.";
    /// <summary>
    /// Pairs with TC_NO_ACTIVE_VISIT; the TX_NO_ADD_ variants below name the kind of entry being
    /// blocked.
    /// </summary>
    public const string TX_NO_ACTIVE_VISIT = "An active visit has not been selected.";
    public const string TX_NO_ADD_ITEM = "Cannot add the item because an active visit has not been selected.";
    public const string TX_NO_ADD_POV = "Cannot add the POV because an active visit has not been selected.";
    public const string TX_NO_ADD_PROC = "Cannot add the procedure because an active visit has not been selected.";
    /// <summary>
    /// Key-related messages. The 'BGOZ CAC' key named in TX_NO_PL_KEY is the one
    /// ModShared.InitSecurity reports in g_bCAC.
    /// </summary>
    public const string TX_NO_AST_KEY = "You do not have the necessary security permission to edit the asthma registry.";
    public const string TX_NO_CPT_TOPIC = "You must enter both an CPT procedure and topic.";
    public const string TX_NO_DATA_TYPE = "You must first select a data type from the above list.";
    public const string TX_NO_DEL_SEL = "You must first select an item to delete.";
    public const string TX_NO_EDU_LOC_DATE = "You must select a location and the date of the historical education event.";
    public const string TX_NO_EDU_SEL = "You must select an education topic.";
    public const string TX_NO_EXM_SEL = "You must select an exam.";
    public const string TX_NO_FUTURE_DATE = "Future dates are not allowed.";
    /// <summary>
    /// Selection-required bodies; each tells the user which pick must come first and matches a
    /// TC_NO_ or TC_SEL_ caption.
    /// </summary>
    public const string TX_NO_HF_SEL = "You must first select the health factor that you wish to add for this patient.";
    public const string TX_NO_ICD_TOPIC = "You must enter both an ICD diagnosis and topic.";
    public const string TX_NO_MATCHES = "Search found no matches.";
    public const string TX_NO_NUMERIC = "Entry must be numeric.";
    /// <summary>
    /// Phrased as a question, so it suits a yes/no prompt rather than a plain notice.
    /// </summary>
    public const string TX_NO_PL_EDIT = "You do not have edit access to any categories. Do you wish to add a new category?";
    public const string TX_NO_PL_KEY = "You do not have the 'BGOZ CAC' security key, thus you cannot edit the pick lists.";
    public const string TX_NO_PL_QRY_CAT = "You must first select the category that you wish to be updated with the query results.";
    public const string TX_NO_PL_SEL_DEL = "You must first select the pick list entry that you wish to delete.";
    public const string TX_NO_PL_SEL_EXPORT = "You must first select the pick list entry that you wish to export.";
    public const string TX_NO_PL_SEL_RENAME = "You must first select the pick list entry that you wish to rename.";
    public const string TX_NO_PROC_NARR = "You must first enter the procedure narrative to add.";
    public const string TX_NO_PROC_SEL_DEL = "You must first select the procedure that you wish to delete from the current visit.";
    public const string TX_NO_QRY_PRV_CLN = "To run a query, you must first select either a provider or clinic.";
    public const string TX_NO_REF_SEL = "You must first click the checkbox for the refusal type that you wish to add for this patient.";
    public const string TX_NO_REF_SEL2 = "You must first select a refusal type from the above list.";
    public const string TX_NO_REF_SEL_ADD = "You must first select the refusal type that you wish to add for this patient.";
    public const string TX_NO_ROW_SEL = "You must first click on the row that you wish to select.";
    public const string TX_NO_SEARCH_TERM = "You must first enter a search term.";
    public const string TX_NO_SEARCH_TEXT = "You must first enter some text to be searched.";
    /// <summary>
    /// Ends with a colon so the query's error text can follow it.
    /// </summary>
    public const string TX_PL_QRY_ABORT = "The data query has aborted with the following error:";
    public const string TX_SEL_TOPIC = "Select the education topic that you wish to add.";
    public const string TX_SEL_TOPIC_DSP = "Select the education topic that you wish to display.";

    //4.  Create Enums as needed.

    public enum OptCCCat
    {
      /// <summary>
      /// Chief-complaint category; the values run 0 to 3 in declaration order, so reordering the
      /// members changes their numbers.
      /// </summary>
      None,
      Symptom,
      Diagnosis,
      PatientRequest
    }

    public enum OptCodeType
    {
      /// <summary>
      /// Implicit values by position: CPTCODE is 0, ICDCODE is 1 and TRNCODE is 2.
      /// </summary>
      CPTCODE,
      ICDCODE,
      TRNCODE
    }

    public enum OptEventType
    {
      /// <summary>
      /// Unknown is -1 while the default value is 0, so a field left at its default reads as
      /// Current, not Unknown.
      /// </summary>
      Unknown = -1,
      Current = 0,
      Historical = 1,
      Refusal = 2
    }

    public enum OptProbCat
    {
      /// <summary>
      /// Explicit values 0 to 4 fix each problem filter's number regardless of member order.
      /// </summary>
      AllProblems = 0,
      ActiveOnly = 1,
      InactiveOnly = 2,
      PersonalHistory = 3,
      FamilyHistory = 4
    }
  }
}

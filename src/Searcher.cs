/*
 * Declares the state of the partial Searcher class: one public constant and private fields holding
 * settings, database and SQL helpers, field and grade lists, index and match arrays, result lists,
 * counters, a cancel flag and a handler of the nested SearcherEventDelegate type.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Windows;
using System.Windows.Forms;

namespace SyvoTo
{
  public partial class Searcher
  {
    #region CONSTANTS
    /// <summary>
    /// Being a public const, 3 is copied into callers at compile time, so a change here reaches
    /// other assemblies only after they are rebuilt.
    /// </summary>
    public const int MAX_POWER_LEVELS = 3;
    #endregion

    #region PRIVATE MEMBERS
      private FenmenixLib                            fenmenixLib;
      private string                              lastError;
      /// <summary>
      /// Starts false, like every bool field here.
      /// </summary>
      private bool                                cancelRequested;
      private AppSettings                         settings;
      private List<Structures.MasterGrade>        masterGrades;
      private SQLData                             sqlData;
      private List<Structures.MasterField>        masterFields2;
      private int[]                               gradeIndexes;
      private bool[]                              fieldMatched;
      private int[]                               fieldIndexes;
      private List<Structures.UserField>          userFields;
      private DatabaseManager                     database;
      private Structures.ControlData              controlData;
      private List<string>                        matchedMinkus;
      private List<int>                           matchedSeqNums;
      private List<int>                           pendingIds;
      private int                                 entryCount;
      private int                                 currentPage;
      private List<int>                           fieldMasks;
      private List<Structures.MasterField>        masterFields;
      private bool                                hasResults;
      private int                                 comparisonCount;
      /// <summary>
      /// Holds null until a handler is assigned.
      /// </summary>
      private Searcher.SearcherEventDelegate      progressHandler;
      #endregion
  }
}

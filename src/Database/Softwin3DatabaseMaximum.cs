namespace Talrilia.EllaRix.Database
{
  /// <summary>
  /// Represents a database command to determine the MAX() value of the source field
  /// </summary>
  public class Softwin3DatabaseMaximum : Softwin3DatabaseCommand
  {
    #region Data Members

    /// <summary>
    /// Null until SourceField is assigned, because the constructor sets nothing.
    /// </summary>
    protected Config.Database.Softwin3Field _sourceField;

    #endregion

    #region Constructors

    /// <summary>
    /// Default public constructor
    /// </summary>
    public Softwin3DatabaseMaximum()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the field whose maximum value is determined
    /// </summary>
    public Config.Database.Softwin3Field SourceField
    {
      get
      {
        return _sourceField;
      }
      // No check is made here, so null is accepted and stored.
      set
      {
        _sourceField = value;
      }
    }

    #endregion

  }
}

namespace Talrilia.EllaRix.Config.Database
{
  /// <summary>
  /// Lists the database item type that this Database object is
  /// </summary>
  public enum DatabaseItemType
  {
    /// <summary>
    /// Database is the first member, so it is the default value of an unassigned DatabaseItemType.
    /// </summary>
    Database,
    Table,
    Field
  }


  /// <summary>
  /// Enumerator that notes the table type
  /// </summary>
  public enum DatabaseTableType
  {
    /// <summary>
    /// User is the default value of an unassigned DatabaseTableType.
    /// </summary>
    User,
    System
  }

}

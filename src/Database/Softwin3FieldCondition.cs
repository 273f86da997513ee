using System;

namespace Talrilia.EllaRix.Database
{
  /// <summary>
  /// Encapsulates a Softwin3FieldData, plus an operator, and provides functionality to
  /// return a correctly SQL style-formatted query string for the operator and embedded Softwin3FieldData.
  /// </summary>
  public class Softwin3FieldCondition
  {
    #region Data Members

    /// <summary>
    /// Never null once constructed, because the constructor rejects a null fieldData.
    /// GetFormattedQueryString relies on this.
    /// </summary>
    protected Softwin3FieldData _fieldData;
    protected Talrilia.CALLAREL_Database.Scripting.SqlCompareOperator _compareOperator;
    /// <summary>
    /// Not set by the constructor, so it keeps the enum's default until LinkOperator is assigned.
    /// GetFormattedQueryString does not use it.
    /// </summary>
    protected Talrilia.CALLAREL_Database.Scripting.SqlLogicalOperator _linkOperator;

    #endregion

    #region Constructors

    /// <summary>
    /// Default public constructor
    /// </summary>
    /// <param name="fieldData">Softwin3FieldData object to apply the operator to</param>
    /// <param name="compareOperator">Operator used to apply to the FieldData object</param>
    public Softwin3FieldCondition( Softwin3FieldData fieldData,
                                  Talrilia.CALLAREL_Database.Scripting.SqlCompareOperator compareOperator )
    {
      // Tag exception if param is invalid
      if( fieldData == null )
      {
        throw new Talrilia.CALLAREL_Operations.Exceptions.SolnovanInvalidParameterException(
          "fieldData",
          null,
          System.Environment.StackTrace
          );
      }

      _fieldData = fieldData;
      _compareOperator = compareOperator;
    }
    #endregion

    #region Data Access
    /// <summary>
    /// Gets the correct query style-formatted query string representing this object
    /// </summary>
    /// <returns>Formatted query string</returns>
    public string GetFormattedQueryString()
    {
      string operand = "";

      // Any exception from formatting the value is replaced by a SolnovanException with the
      // current stack trace. The original exception and its message are not kept.
      try
      {
        operand = _fieldData.GetFormattedQueryDataString();
      }
      catch
      {
        throw new Talrilia.CALLAREL_Operations.Exceptions.SolnovanException(
          "Error generating formatted data value",
          System.Environment.StackTrace
          );
      }

      // Also relies on FieldData.Field being set, since its Name becomes the left-hand column of
      // the comparison.
      return Talrilia.CALLAREL_Database.Scripting.ScriptSupport.GetComparisonQueryString(
        _fieldData.Field.Name,
        operand,
        _compareOperator
        );
    }


    #endregion

    #region Properties

    public Softwin3FieldData FieldData
    {
      get
      {
        return _fieldData;
      }
    }

    public Talrilia.CALLAREL_Database.Scripting.SqlCompareOperator CompareOperator
    {
      get
      {
        return _compareOperator;
      }
      set
      {
        _compareOperator = value;
      }
    }

    public Talrilia.CALLAREL_Database.Scripting.SqlLogicalOperator LinkOperator
    {
      get
      {
        return _linkOperator;
      }
      set
      {
        _linkOperator = value;
      }
    }

    #endregion
  }


}

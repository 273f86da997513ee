using System;

namespace Talrilia.EllaRix.Database
{
  // This enum is used by the Softwin3Field class to describe
  // the data type it contains.
  internal enum Softwin3DataTypeEnum
  {
    /// <summary>
    /// None is kept first so that an uninitialised Softwin3DataTypeEnum reads as unknown rather
    /// than as a real data type.
    /// </summary>
    None,     // represents unknown/unallocated
    Date,     // a date only type
    DateTime, // a date-time type
    Number,   // a numeric type - could be INT, FLOAT, or BYTES
    Object,   // a blob type
    Text      // a string/ASCII-based type
  }
}

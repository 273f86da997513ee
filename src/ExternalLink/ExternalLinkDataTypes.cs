using System;

namespace Talrilia.EllaRix.ExternalLink
{
  #region Enumerations

  /// <summary>
  /// Communication to or from the External Link Database - defines the current
  /// functionality available.
  /// </summary>
  public enum ExternalLinkCommand
  {
    // 10xx = Update status and command commands

    /// <summary>
    /// WRITE to field ExtLinkStatusFromTalrilia. To be send every 1 second
    /// </summary>
    T0000 = 10000, R0000 = 20000, R0001 = 20001,

    // 11xx = Alarm commands

    /// <summary>
    /// WRITE new record to table tblExtLinkAlarmLogsFromTalrilia
    /// </summary>
    T0100 = 10100, R0100 = 20100,

    /// <summary>
    /// UPDATE the given record in tblExtLinkAlarmLogsFromTalrilia with acknowledged=1
    /// </summary>
    R0101 = 20101,

    // 12xx = Scada commands

    /// <summary>
    /// WRITE new record in table tblExtLinkScadaLogsFromTalrilia
    /// </summary>
    T0200 = 10200, R0200 = 20200,

    /// <summary>
    /// Each value encodes its direction in the ten-thousands digit, matching
    /// ExternalLinkCommandType: 1xxxx is a transmit and 2xxxx is a response, with the command code
    /// in the low four digits. For example, 20201 / 10000 = 2 (Response) and 20201 % 10000 = 201.
    /// R0201 to R0203 are further responses in the 02xx scada group with no transmit of their own.
    /// Not every transmit has a response either: T9990 and T9999 have none.
    /// </summary>
    R0201 = 20201,

    R0202 = 20202,

    R0203 = 20203,

    // 13xx = Event commands

    /// <summary>
    /// WRITE new record in table tblExtLinkEventLogsFromTalrilia
    /// </summary>
    T0300 = 10300, R0300 = 20300,

    // 14xx = Command logs

    /// <summary>
    /// WRITE new record in table tblExtLinkCommandLogsFromTalrilia
    /// </summary>
    T0400 = 10400, R0400 = 20400,

    /// <summary>
    /// WRITE new record in table tblExtLinkSystemColdStartLogsFromTalrilia
    /// </summary>
    T0500 = 10500, R0500 = 20500,

    /// <summary>
    /// WRITE new record in table tblExtLinkSystemColdStartLogsFromTalrilia
    /// </summary>
    T0600 = 10600, R0600 = 20600, R06XX = 20601,

    /// <summary>
    /// WRITE new record in table tblExtLinkAlertConfigurationFromTalrilia
    /// </summary>
    T0700 = 10700, R0700 = 20700,

    /// <summary>
    /// WRITE new record in table tblExtLinkAlarmConfigurationFromTalrilia
    /// </summary>
    T0800 = 10800, R0800 = 20800,

    /// <summary>
    /// READ from pSysConfigInstruments stored proc on External Link
    /// </summary>
    T0900 = 10900, R0900 = 20900,

    /// <summary>
    /// WRITE to field tblExtLinkDownloadSettingsFromCALLAREL
    /// </summary>
    T1000 = 11000, R1000 = 21000,

    /// <summary>
    /// READ from pDownload___
    /// </summary>
    T1100 = 11100, R1100 = 21100, R11XX = 21101,

    /// <summary>
    /// Between R11XX = 21101 and R1199 = 21199 no values are named. Casting an int in that span
    /// still succeeds in C#, but it yields a value that is not a defined member, and Enum.IsDefined
    /// returns false for it.
    /// </summary>
    R1199 = 21199,

    /// <summary>
    /// WRITE changes to all downloaded information
    /// </summary>
    T1200 = 11200, R1200 = 21200,

    // Time Sync

    /// <summary>
    /// Read Date time off External Link database
    /// </summary>
    T1300 = 11300, R1300 = 21300,

    // Secondary Status and Command logging

    /// <summary>
    /// WRITE new record to table tblExtLinkSecondaryStatusLogsFromTalrilia
    /// </summary>
    T1400 = 11400, R1400 = 21400,

    /// <summary>
    /// WRITE new record to table tblExtLinkSecondaryCommandLogsFromTalrilia
    /// </summary>
    T1500 = 11500, R1500 = 21500,

    /// <summary>
    /// WRITE Alarm logs back to Database Server
    /// </summary>
    T1600 = 11600, R1600 = 21600,

    /// <summary>
    /// A second transmit/response pair within the 16xx alarm write-back group. Its values follow
    /// the same rule: 11601 is a transmit of code 1601 and 21601 is its response.
    /// </summary>
    T1601 = 11601, R1601 = 21601,

    /// <summary>
    /// Request scada log data from ExtLink DB (from CALLAREL)
    /// </summary>
    T1700 = 11700, R1700 = 21700,

    /// <summary>
    /// Request event log data from ExtLink DB (from CALLAREL)
    /// </summary>
    T1800 = 11800, R1800 = 21800,

    /// <summary>
    /// Request alarm log data from ExtLink DB (from CALLAREL)
    /// </summary>
    T1900 = 11900, R1900 = 21900,

    /// <summary>
    /// Request warm/cold start (CALLAREL system log) data from ExtLink DB (from CALLAREL)
    /// </summary>
    T2000 = 12000, R2000 = 22000,

    /// <summary>
    /// Request time over current log from ExtLink DB (from CALLAREL)
    /// </summary>
    T2100 = 12100, R2100 = 22100, R2001 = 22001,

    /// <summary>
    /// WRITE to field tblExtLinkDownloadSettingsFromCALLARELLimits
    /// </summary>
    T2200 = 12200, R2200 = 22200,

    /// <summary>
    /// WRITE to field tblExtLinkScadaSummaryFromTalrilia
    /// </summary>
    T2300 = 12300, R2300 = 22300,

    // 99xx = Status Commands

    /// <summary>
    /// READ field ExtLinkStatusToTalrilia
    /// </summary>
    T9990 = 19990,

    /// <summary>
    /// READ Change sets: -
    /// tblExtLinkSystemClockToCALLAREL for UDP TimeServer CALLAREL
    /// tblExtLinkCommandsToCALLAREL for Commands to the CALLAREL
    /// </summary>
    T9993 = 19993, R9993 = 29993,

    /// <summary>
    /// READ to ensure comms not lost with ExtLink
    /// </summary>
    T9999 = 19999
  }

  /// <summary>
  /// Type (transmit or response) of the External Link database communication.
  /// </summary>
  public enum ExternalLinkCommandType
  {
    /// <summary>
    /// A request for an action to be performed.
    /// </summary>
    Transmit = 1,

    /// <summary>
    /// Responsive to a transmit command, the action has been, or is in the process of
    /// being performed.
    /// </summary>
    Response = 2
  }


  /// <summary>
  /// The mode of operation of an External Link Communication
  /// </summary>
  public enum ExternalLinkCommsMode
  {
    
    /// <summary>
    /// Synchronous mode.
    /// </summary>
    Synchronous,

    /// <summary>
    /// Asynchronous mode.
    /// </summary>
    Asynchronous
  }

  #endregion
}

/*
 * Declares the contracts for reading a device fault log. Identity data reaches one handler as a
 * PumpIdData, PumpHistory, DriveHistory and FullScaleValues group, and log entries arrive one
 * FaultLogEntry per handler call.
 */
using System;
using DeviceDataModel;
using DeviceDataModel.FaultLog;
using ModbusDeviceInterfaces;
using DeviceDataModel.History;
using DeviceDataModel.Identity;

namespace BrasaNex
{
  public interface IFaultLogDataAccessor
  {
    void Start ( Action <PumpIdData, PumpHistory, DriveHistory, FullScaleValues>        handler);
    void Stop ();
    void IdentifyClient ( Action<PumpIdData,PumpHistory,DriveHistory,FullScaleValues>   handler);
    void EnumerateLogEntries ( Action<FaultLogEntry>                                    handler);
    void Save(String path, String text);
  }



  /// <summary>
  /// Unlike the accessor, the reader is disposable and also exposes Close and the CurrentDevice it
  /// works against.
  /// </summary>
  public interface IFaultLogDataReader : IDisposable
  {
    /// <summary>
    /// Each step returns the reader itself, so Open, Identify and EnumerateLogEntries can be
    /// chained on one instance.
    /// </summary>
    IFaultLogDataReader Open ( IModbusFrameworkController       driver );
    IFaultLogDataReader Identify ( Action<PumpIdData, PumpHistory, DriveHistory,FullScaleValues>        handler);
    IFaultLogDataReader IdentifyClient ( Action<PumpIdData,PumpHistory,DriveHistory,FullScaleValues>    handler);
    IFaultLogDataReader EnumerateLogEntries ( Action<FaultLogEntry>                                     handler);
    IFaultLogDataReader Abort ();
    DeviceData CurrentDevice { get ; set ; }
    void Close ();
  }

  public enum            ProcessingState
  {
      Idle                 // 0
    , ReadIdentity         // 1
    , FaultLogQuery        // 2
    , FaultLogProcess      // 3
    , Error                // 4
    
  }

}

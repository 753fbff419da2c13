using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using ModbusDeviceInterfaces;
using DeviceConnectionManager;
using PumpDataInterfaces;
using SystemLogger;
using DeviceDataModel.FaultLog;
using BrasaNex.Resources;
using BrasaNex.ExtensionMethods;


namespace BrasaNex
{
  public class FaultLogEntryInformation
  {

    public Dictionary<UInt16, LogEntryInformation> Map { get; set; }

  }


  public class LogEntryInformation
  {
    public string AttributeName { get; set; }

    /// <summary>
    /// The default converter returns only the first register word unchanged, so entries spanning
    /// several words need their own converter.
    /// </summary>
    public Func<UInt16[], Object> StringConverter { get; set; } = data => data[0];

    public LogEntryInformation(
      string attributeName,
      Func<UInt16[], Object> stringConverter = null)
    {

      AttributeName = attributeName;

      // A null converter keeps the default, so callers may omit it for single-word values.
      if (stringConverter != null)
      {
        StringConverter = stringConverter;
      }
    }
  }


  public class FaultLogParamInfo
  {

    public Dictionary<UInt16, ParameterInformation> Map { get; set; }

  }


  public class ParameterInformation
  {
    public Object ParameterSet { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// The default decodes the words as ASCII text through AsString.
    /// </summary>
    public Func<UInt16[], Object> StringConverter = data => data.AsString();

    public ParameterInformation(
      Object parameterSet,
      string name,
      Func<UInt16[], Object> stringConverter = null)
    {
      ParameterSet = parameterSet;
      Name = name;

      if (stringConverter != null)
      {
        StringConverter = stringConverter;
      }
    }
  }

  /// <summary>
  /// Plain counters copied from the drive; ToString prints one "Name:value" line per field.
  /// </summary>
  public class DriveHistory
  {

    public UInt16   FaultCount;
    public UInt16   FaultTotalCount;
    public UInt32   LifeRemaining;
    public UInt32   PoweredSeconds;
    public UInt32   RunSeconds;

    public override String ToString()
    {
      StringBuilder sb = new StringBuilder();

      // Reflection lists public fields only, so a new public field appears in the dump
      // automatically and properties would not; each value's ToString must not be null.
      foreach (FieldInfo fieldInfo in GetType().GetFields())
      {
        sb.Append($"{fieldInfo.Name}:");
        sb.AppendLine($"{fieldInfo.GetValue(this).ToString()}");
      }

      return sb.ToString();
    }
  }

  /// <summary>
  /// Pump lifetime counters in seconds or cycles, printed one "Name:value" line per field.
  /// </summary>
  public class PumpHistory
  {
    public UInt32 RunSeconds;
    public UInt32 RunSecondsRemaining;
    public UInt32 SecsSinceMajSvc;
    public UInt32 SecsSinceMinSvc;
    public UInt32 SecsToMajSvc;
    public UInt32 SecsToMinSvc;
    public UInt32 StartStopCycles;
    public UInt32 StartStopRemain;

    public override String ToString()
    {
      StringBuilder sb = new StringBuilder();

      foreach (FieldInfo fieldInfo in GetType().GetFields())
      {
        sb.Append($"{fieldInfo.Name}:");
        sb.AppendLine($"{fieldInfo.GetValue(this).ToString()}");
      }

      return sb.ToString();
    }
  }

  public class SoftwareIdentifier
  {
    public String Date = String.Empty;
    public String Description = String.Empty;
    public String DrawingNumber = String.Empty;
    public String Name = String.Empty;

    public override String ToString()
    {
      return $"Name={Name},Description={Description},Drawing={DrawingNumber},Date={Date}";
    }
  }

  public class HardwareIdentifier
  {
    public String Description = String.Empty;
    public String DrawingNumber = String.Empty;
    public String Name = String.Empty;
    public String SerialNumber = String.Empty;

    public override String ToString()
    {
      return $"Name={Name},Description={Description},Drawing={DrawingNumber},Serial={SerialNumber}";
    }
  }

  /// <summary>
  /// Every identifier is created up front so ToString and callers never meet a null field.
  /// </summary>
  public class PumpIdData
  {
    public SoftwareIdentifier     Bootloader = new SoftwareIdentifier();
    public SoftwareIdentifier     ClientInterfaceSoftware = new SoftwareIdentifier();
    public SoftwareIdentifier     ClientInterfaceBootloader = new SoftwareIdentifier();
    public HardwareIdentifier     ControlPca  = new HardwareIdentifier();
    public SoftwareIdentifier     ControlSoftware = new SoftwareIdentifier();
    public HardwareIdentifier     Drive = new HardwareIdentifier();
    public HardwareIdentifier     Motor = new HardwareIdentifier();
    public SoftwareIdentifier     ParameterSet = new SoftwareIdentifier();    
    public HardwareIdentifier     PowerPca = new HardwareIdentifier();
    public HardwareIdentifier     Pump = new HardwareIdentifier();

    public override String ToString()
    {
      StringBuilder sb = new StringBuilder();

      // Each nested identifier contributes its own one-line ToString after the field name.
      foreach (FieldInfo fieldInfo in GetType().GetFields())
      {
        sb.Append($"{fieldInfo.Name}:");
        sb.AppendLine($"{fieldInfo.GetValue(this).ToString()}");
      }

      return sb.ToString();
    }


  }

}

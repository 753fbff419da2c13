/*
 * Describes how raw UInt16 word arrays become named values. Two map classes key entries by a
 * UInt16, and each entry pairs a name with a converter that a caller applies to the words read for
 * that key. Passing no converter keeps the class default.
 */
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
    /// The default returns the first word unchanged, so it needs at least one element; an empty
    /// array throws.
    /// </summary>
    public Func<UInt16[], Object> StringConverter { get; set; } = data => data[0];

    public LogEntryInformation(
      string attributeName,
      Func<UInt16[], Object> stringConverter = null)
    {

      AttributeName = attributeName;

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
    /// The default decodes the words as ASCII text through AsString, which drops zero bytes.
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

}

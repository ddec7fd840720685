/*
 * Declares a data-logging name holder, two integer mode constants, and a cdecl import from
 * HeatShrink.dll taking a mode and two ANSI strings.
 */
using System;
using System.Runtime.InteropServices;

namespace PrivaZo.ControllerTools.DataLogging
{
  public class DataLoggingId
  {
    public String Name;
  }

  public class CompressionConstants
  {
    public static Int32 Decode = 2;
    public static Int32 Encode = 1;
  }

  public class Compression
  {
    [DllImport("HeatShrink.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern Int32 heatshrink(Int32 mode, String input, String output);
  }
}

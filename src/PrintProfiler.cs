/*
 * Formats timing samples into an aligned, pipe-separated log table and can parse one such row back
 * into a sample. A PrintProfileSample takes a name and a start time, gets a sequential id, and is
 * closed by Finish; its duration only counts once an end time above zero is set.
 * PrintProfilerHelpers.PrintProfileLog copies a list of samples, orders it longest first and
 * writes header, rows and separators to Unity's log, in smaller pieces on Android. PrintProfiler
 * also turns a byte count into an M/K/B string and holds a shared name-to-data dictionary and log
 * builder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

public struct PrintProfileNamedScope : IDisposable
{
    public PrintProfileNamedScope(string name)
    {
    }

    public void Dispose()
    {
    }
}

/// <summary>
/// One timed span, identified by a name and a process-wide sequential id, with start and end times
/// in whatever unit the caller passes.
/// </summary>
public class PrintProfileSample
{
    /// <summary>
    /// 因为不是线程安全的，目前也没有使用多线程，就先这么凑合着用吧
    /// </summary>
    static int sNextId = 1;
    int id;
    string name;
    double startTime;
    /// <summary>
    /// Left at 0 until Finish is called; IsFinished and Duration treat 0 (or less) as not yet
    /// finished.
    /// </summary>
    double endTime;

    public PrintProfileSample( string name, double startTime )
    {
        this.name = name;
        // Ids start at 1 and grow by one per public construction; parsed samples keep the id read
        // from the log instead.
        this.id = sNextId++;
        this.startTime = startTime;
    }

    /// <summary>
    /// Used only by ParseLogOutput, so rebuilding a sample from a log line does not consume a new
    /// id.
    /// </summary>
    private PrintProfileSample( string name, int id, double startTime, double endTime )
    {
        this.name = name;
        this.id = id;
        this.startTime = startTime;
        this.endTime = endTime;
    }

    public void Finish( double endTime )
    {
        this.endTime = endTime;
    }

    public static string GetLogHeader()
    {
        // Column titles are spaced to line up with the widths used in GetLogOutput.
        return "[PROFILE:header] Name                          | Duration | Start |   End |  ID";
    }

    public string GetLogOutput()
    {
        object[] args = new object[] { Name, Duration, StartTime, EndTime, ID };
        // Name is left-aligned in 30 characters, the three times use 3 decimals in 6 characters
        // and the id is right-aligned in 4, e.g. a sample "Load" from 2 to 3.5 prints 1.500, 2.000
        // and 3.500.
        return string.Format( "[PROFILE:sample] {0,-30}|  {1,6:N3}  |{2,6:N3} |{3,6:N3} |{4,4}", args );
    }

    /// <summary>
    /// 从Log文本反向解析出PrintProfileSample对象，这个方法应当仅供Debug用
    /// </summary>
    /// <param name="line"></param>
    /// <returns></returns>
    public static PrintProfileSample ParseLogOutput( string line )
    {
        try
        {
            const string LogHeader = "[PROFILE:sample]";
            int index = line.IndexOf( LogHeader );
            if ( index < 0 )
            {
                // Log文本中并不包含Profiler的内容
                return null;
            }

            // Skips past the closing bracket of the tag so the remaining text starts at the name
            // column.
            index = line.IndexOf( ']', index );
            line = line.Substring( index + 1 );
            string[] items = line.Split( new char[] { '|' } );
            // A valid row has exactly five columns: name, duration, start, end and id; any extra
            // '|' in the name makes the line rejected.
            if ( items.Length != 5 )
            {
                return null;
            }

            string name = items[0].Trim();
            double startTime, endTime;
            int id;
            // The duration column is not read; Duration is recomputed from the parsed start and
            // end times.
            if ( !double.TryParse( items[2].Trim(), out startTime ) || !double.TryParse( items[3].Trim(), out endTime ) || !int.TryParse( items[4].Trim(), out id ) )
            {
                return null;
            }

            return new PrintProfileSample( name, id, startTime, endTime );
        }
        catch ( Exception e )
        {
            UnityEngine.Debug.LogException( e );
        }
        return null;
    }

    public override string ToString()
    {
        return string.Format( "({0}, {1}, {2})", name, startTime, endTime );
    }


    public double Duration
    {
        // An unfinished sample reports 0 rather than a negative or meaningless span.
        get { return IsFinished ? endTime - startTime : 0; }
    }

    public double EndTime
    {
        get { return endTime; }
    }

    public int ID
    {
        get { return id; }
    }

    public bool IsFinished
    {
        get { return endTime > 0; }
    }

    public string Name
    {
        get { return name; }
    }

    public double StartTime
    {
        get { return startTime; }
    }
}
public struct ProfilerSampleData
{
    public string sampleName;
    public uint heapSize;
    public DateTime startTime;
    public int startMemory;

    /// <summary>
    /// Captures, at construction, the current Unity heap size, wall-clock time and the value of
    /// Util.GetTotalPass.
    /// </summary>
    public ProfilerSampleData( string name )
    {
        sampleName = name;
        heapSize = UnityEngine.Profiler.usedHeapSize;
        startTime = DateTime.Now;
        startMemory = Util.GetTotalPass();
    }
}
public struct PrintProfileScope : IDisposable
{
    string sampleName;
    DateTime startTime;
    int pssMemory;
    public PrintProfileScope( string name )
    {
        pssMemory = 0;
        sampleName = name;
        startTime = DateTime.Now;
    }

    public void Dispose()
    {
    }
}
public static class PrintProfiler
{
    /// <summary>
    /// Shared, static state; any code can add to or read these between calls.
    /// </summary>
    public static Dictionary<string, ProfilerSampleData> samples = new Dictionary<string, ProfilerSampleData>();

    public static StringBuilder ProfileLog = new StringBuilder();

    /// <summary>
    /// 将Heap的值格式化为人类易读的形式
    /// </summary>
    /// <param name="_heapSize"></param>
    /// <returns></returns>
    public static string FormatHeapSize( uint _heapSize )
    {
        string strHeapSize = string.Empty;
        
        // Splits the byte count into whole megabytes, kilobytes and leftover bytes, e.g. 1049600
        // gives 1M, remainder 1024, then 1K, remainder 0, so "1M1K0B"; zero gives "0B" since bytes
        // are always appended.
        uint MH = _heapSize / 1024 / 1024;
        if ( MH > 0 )
        {
            _heapSize = _heapSize % (1024 * 1024);
            strHeapSize += MH.ToString() + "M";
        }

        uint KH = _heapSize / 1024;
        if ( KH > 0 )
        {
            _heapSize = _heapSize % 1024;
            strHeapSize += KH.ToString() + "K";
        }
        uint BH = _heapSize;
        strHeapSize += BH.ToString() + "B";

        return strHeapSize;
    }

    public static void BeginSample( string name )
    {
    }

    public static void EndSample( string name )
    {
    }

    public static void EndAllSamples()
    {
    }

    public static void PrintProfileLog()
    {
    }
}
public static class PrintProfilerHelpers
{
    public static void PrintProfileLog( List<PrintProfileSample> samples )
    {
        try
        {
            // Works on a copy so the caller's list keeps its order.
            samples = new List<PrintProfileSample>( samples );
            samples.Sort( ( PrintProfileSample x, PrintProfileSample y ) =>
            {
                // Comparing y to x sorts by duration in descending order, so the longest samples
                // print first.
                return y.Duration.CompareTo( x.Duration );
            } );

            StringBuilder sb = new StringBuilder();

            sb.AppendLine( "[PROFILE] Profile Log" );
            sb.AppendLine( "[PROFILE] ---------------------------------------------------------------------" );
            sb.AppendLine( PrintProfileSample.GetLogHeader() );
            sb.AppendLine( "[PROFILE] ---------------------------------------------------------------------" );
            foreach ( var sample in samples )
            {
                sb.AppendLine( sample.GetLogOutput() );
            }
            sb.AppendLine( "[PROFILE] ---------------------------------------------------------------------" );

            if ( UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android )
            {
                UnityEngine.Debug.Log( sb );
            }
            else
            {
                string log = sb.ToString();
                // On Android the text is logged in pieces shorter than 1000 characters, each cut
                // at the last line break at or before index 999 and logged without that break.
                while ( log.Length > 1000 )
                {
                    int newlineIndex = log.LastIndexOf( '\n', 999 );
                    UnityEngine.Debug.Log( log.Substring( 0, newlineIndex ) );
                    log = log.Substring( newlineIndex + 1 );
                }
                UnityEngine.Debug.Log( log );
            }
        }
        catch ( Exception e )
        {
            UnityEngine.Debug.LogException( e );
        }
    }
}

public struct UnityProfileScope : IDisposable
{
    public UnityProfileScope( string name )
    {
    }

    public void Dispose()
    {
    }
}

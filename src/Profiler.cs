/*
 * Collects per-frame timings for nested, named scopes and appends a text report to a file. A
 * caller turns it on with Start. Each frame it then calls BeginFrame, balanced BeginScope/EndScope
 * pairs with identical arguments, and EndFrame, which writes the report while the file is open.
 * Scopes form a tree held in a fixed pool of nodes, matched by category, label, detail and parent,
 * so the same scope reached from two different parents is counted separately. Unbalanced or
 * out-of-order calls, or a full pool, log a message and turn recording off until Start is called
 * again.
 */
using System;
using System.Diagnostics;
using System.Text;


sealed class Profiler
{
    /// <summary>
    /// Size of the preallocated node pool; a frame that needs more distinct scopes than this
    /// disables profiling when BeginScope finds no free slot.
    /// </summary>
    private const int MaxNodes = 100;

    /// <summary>
    /// Created on first access through Instance.
    /// </summary>
    private static Profiler instance = null;

    /// <summary>
    /// Gates every recording method; only Start sets it and only ReportProblem clears it, so Stop
    /// on its own leaves it on.
    /// </summary>
    private bool enabled;
    public bool IsEnabled {
        get { return (enabled); }
    }

    /// <summary>
    /// Optional report filter: with either filter set, a frame is reported only if some node's
    /// Category equals ContextName and its Label equals ContextDetail, ignoring case; null means
    /// that field is not filtered.
    /// </summary>
    private string contextName;
    public string ContextName {
        get { return (contextName); }
        set { contextName = value; }
    }
    private string contextDetail;
    public string ContextDetail {
        get { return (contextDetail); }
        set { contextDetail = value; }
    }

    private System.IO.StreamWriter writer;       // NULL UNTIL Start(); OTHERWISE IT IS KEPT OPEN TO IMPROVE PERFORMANCE, AND ONLY CLOSED/NULLED ON A Stop() CALL!
    /// <summary>
    /// Stored by BeginFrame and printed, cast to int, in each report heading.
    /// </summary>
    private float secondsPerReport;
    /// <summary>
    /// Counts BeginFrame calls since construction and is never reset, so it keeps growing across
    /// Start/Stop cycles.
    /// </summary>
    private int frameCount;

    /// <summary>
    /// Pool reused every frame: entries below nodeCount are the current frame's scopes, and the
    /// rest are ignored.
    /// </summary>
    private ProfileNode[] nodes = new ProfileNode[MaxNodes];
    /// <summary>
    /// Innermost open scope, or null at the root; EndFrame requires it to be null again.
    /// </summary>
    private ProfileNode currentNode;
    private int nodeCount;

    /// <summary>
    /// Start clears this text before appending its own header, so these initial contents are only
    /// visible if Buffer is read before Start.
    /// </summary>
    private StringBuilder buffer = new StringBuilder("// Results are logged at a rate that depends upon the FRAME_MS define in Ak.cs\r\n// NOTE THAT EVEN ONCE NEED NOT MEAN EVERY FRAME; in AddTick & EndTick, & reportAll, they use the \"reportedOnce\"\r\n// bit to control whether they're reported, LogMessage is also used and integrated for ease of checkpointing the code in Invariant mode... hmm\r\n");

    /// <summary>
    /// Restarted at construction and at every EndFrame, so BeginFrame reads the time since the
    /// previous frame ended.
    /// </summary>
    private Stopwatch frameWatch;
    private long frameMicroseconds;

    public static Profiler Instance {
        get {
            if (instance == null) { instance = new Profiler(); }
            return (instance);
        }
    }

    private Profiler()
    {
        this.enabled = false;
        this.writer = null;
        this.secondsPerReport = 0.0f;
        this.frameCount = 0;
        this.nodes = new ProfileNode[MaxNodes];      
        // Every slot gets an object up front, so BeginScope can Init a node in place instead of
        // allocating during a frame.
        for (int i = 0; i < Profiler.MaxNodes; i++) { this.nodes[i] = new ProfileNode(); }
        currentNode = null;
        nodeCount = 0;
        frameWatch = new Stopwatch();
        frameWatch.Reset();
        frameWatch.Start();
        frameMicroseconds = 0;
    }

    public StringBuilder Buffer {
        get { return (buffer); }
    }

    /// <summary>
    /// Opens the report file if needed and writes a header plus any active filters. It then
    /// rebuilds Buffer with a similar header and enables recording. Calling it again while the file
    /// is open appends another header to the same file.
    /// </summary>
    public void Start()
    {
        if (writer == null) { writer = Application.FileSystem.OpenWrite("Report.Profiling.txt"); }
        writer.WriteLine("// Developed and Copyright Sam Example for the Ore Oil and Matter game, Project OOaM");
        writer.Write("// TicksPerSecond (ticks/second): ");
        writer.WriteLine(Stopwatch.Frequency);
        writer.WriteLine();


        if ((contextName != null) || (contextDetail != null))
        {
            writer.WriteLine("Filtering Results\r\n------------------\r\nClass Name : Fn/M-In-Args: " + ((contextName == null) ? "(NOT FILTERED)" : contextName));
            writer.WriteLine("Method-Ln/F-Lc-Ln: " + ((contextDetail == null) ? "(NOT FILTERED)" : contextDetail));
            writer.WriteLine();
        }


        buffer.Length = 0;
        buffer.Append("// Developed and Copyright Sam Example for the Ore Oil and Matter game, Project OOaM\r\n");
        if ((contextName != null) || (contextDetail != null))
        {
            buffer.Append("Filtering Results\r\n------------------\r\n");
            if (contextName != null) { buffer.Append(contextName); }
            if (contextDetail != null)
            {
                buffer.Append(": ");
                buffer.Append(contextDetail);
            }
            buffer.Append("\r\n\r\n");
        }


        enabled = true;
    }

    // Closes the report file, but does NOT clear out the gathered data
    public void Stop()
    {
        if (writer != null)
        {
            writer.Flush();
            writer.Close();
            writer = null;
        }
    }

    public void BeginFrame(float sec_per_report)
    {
        if (!enabled) { return; }

        secondsPerReport = sec_per_report;
        frameCount++;

        // Resetting the count means every frame rebuilds its tree from scratch, so Calls, Min, Max
        // and Total are per-frame figures rather than running totals.
        nodeCount = 0;
        currentNode = null;

        frameMicroseconds = ElapsedMicroseconds(frameWatch);
    }

    public void BeginScope(String path, String func, String args)
    {
        if (!enabled) { return; }

        // Entering a scope identical to the innermost open one counts as an error and disables
        // profiling, so a scope that directly re-enters itself can't be profiled.
        if ((currentNode != null) && (currentNode.Category == path) && (currentNode.Label == func) && (currentNode.Detail == args))
        {
            ReportProblem("Repeating passive function from 10 lines ago: increase profiling code's memory");
            return;
        }

        // The search includes the parent, so a scope repeated under the same parent within a frame
        // reuses its node and accumulates Calls.
        ProfileNode existing = FindNode(path, func, args, currentNode);

        if (existing == null)
        {
            if (nodeCount == MaxNodes)
            {
                ReportProblem("MISSED ADDING NODE - more memory needed");
                return;
            }


            // Init clears the counters and gives the node a fresh Stopwatch.
            nodes[nodeCount].Init(path, func, args, currentNode);
            currentNode = nodes[nodeCount];
            nodeCount++;



        }
        else
        {
            currentNode = existing;
        }


        currentNode.Calls++;
        // Restarted on every entry, so EndScope measures only this call.
        currentNode.Timer.Reset();
        currentNode.Timer.Start();
    }

    /// <summary>
    /// Must receive the same three strings as the matching BeginScope; string == compares text, so
    /// equal text held in different instances still matches.
    /// </summary>
    public void EndScope(String path, String func, String args)
    {
        if (!enabled) { return; }

        if (currentNode == null)
        {
            ReportProblem("Node mismatch (1), missing start call...");
            return;
        }

        if ((currentNode.Category != path) || (currentNode.Label != func) || (currentNode.Detail != args))
        {
            ReportProblem("Node mismatch (2), calls out of synch with start...");
            return;
        }

        // The timer is not stopped; reading it is enough because the next BeginScope restarts it.
        int microsecondsLocal = ElapsedMicroseconds(currentNode.Timer);

        currentNode.TotalMicroseconds += microsecondsLocal;
        // MinMicroseconds starts at int.MaxValue from Init, so the first completed call always
        // sets it.
        if (microsecondsLocal < currentNode.MinMicroseconds) { currentNode.MinMicroseconds = microsecondsLocal; }
        if (microsecondsLocal > currentNode.MaxMicroseconds) { currentNode.MaxMicroseconds = microsecondsLocal; }

        // Pops back to the enclosing scope, or to null when a root scope closes.
        currentNode = currentNode.Parent;
    }

    public void EndFrame()
    {
        if (!enabled) { return; }

        // A scope still open at frame end disables profiling and skips this frame's report.
        if (currentNode != null)
        {
            ReportProblem("Node end check, we are NOT back at the root of profiling begin... mismatch here!!!");
            return;
        }

        frameWatch.Reset();
        frameWatch.Start();


        WriteReport();
    }

    
    /// <summary>
    /// Returns silently when no file is open, for example after Stop, or when no node passes the
    /// filters.
    /// </summary>
    private void WriteReport()      // Write the profiling data to the log
    {
        if (writer == null) { return; }

        if (!HasResultsToShow) { return; }


        writer.WriteLine();
        writer.WriteLine("Total Ticks: {0}, Seconds Per Report: {1}", frameCount, (int)secondsPerReport);
        writer.WriteLine();

        // Profiled Method Name : F# : (TotalUs - Pct%, AvgUs - US/#, MinUs, MaxUs) F#: Count - Called By:
        writer.WriteLine("Profiled Method, F #: US(Pct), US/NF, Min, Max, F-Num:    Called By:");
        writer.WriteLine();

        float ticks_per_microsecond = 1.0f;     // the times are kept in microseconds already
            
        if (ticks_per_microsecond == 0.0f)
        {
            ReportProblem("Indivisible by zero below, 0x44554362454, because KDyx or secPerReport is zero...");
            return;
        }

        float avg_usec_f = (float)frameMicroseconds / ticks_per_microsecond;
        // The heading line prints the same frame figure in all four columns.
        writer.WriteLine("{0:####.00}(2)  {1}, {2}, {3}, {4}: +/- forclass overhead, [usually center edges]", avg_usec_f, avg_usec_f, avg_usec_f, avg_usec_f, 1);

        // Starting from null prints every root node (Parent == null) at depth 1, followed
        // recursively by their children.
        WriteNodes(null, 0, ticks_per_microsecond);

        writer.WriteLine();
        writer.Flush();
    }


    
    /// <summary>
    /// Linear search over this frame's nodes only; returns null if none matches all four fields.
    /// </summary>
    private ProfileNode FindNode(String path, String func, String args, ProfileNode parent)
    {
        for (int i = 0; i < nodeCount; i++)
        {
            if ((nodes[i].Category == path) && (nodes[i].Label == func) && (nodes[i].Detail == args) && (nodes[i].Parent == parent)) { return (nodes[i]); }
        }

        return (null);
    }

    /// <summary>
    /// Logs the text and disables recording; nothing re-enables it except Start.
    /// </summary>
    private void ReportProblem(String text)
    {
        LogWriter.Instance.Write("PROFILED.CS ISSUE -> ");
        LogWriter.Instance.Write(text);
        LogWriter.Instance.WriteError("   (call stack may give clue if profiling code is at fault?  Null them out?)...");
        enabled = false;
    }
    

    /// <summary>
    /// True when at least one node of this frame passes both filters; with no nodes it is false, so
    /// an empty frame writes no report.
    /// </summary>
    private bool HasResultsToShow
    {
        get
        {
            for (int i = 0; i < nodeCount; i++)
            {
                ProfileNode n = nodes[i];

                bool nameMatches = (contextName == null);
                bool detailMatches = (contextDetail == null);

                if (MatchesFilter(n.Category, contextName))
                {
                    nameMatches = true;
                }
                if (MatchesFilter(n.Label, contextDetail))
                {
                    detailMatches = true;
                }

                if (nameMatches)
                {
                    if (detailMatches) { return true; }
                }

            }

            return false;
        }
    }

    // if filter is null, returns true... if both exist and are the same ignoring case, returns true, otherwise returns false
    private bool MatchesFilter(String value, String filter)
    {
        if (filter == null) { return true; }
                            
        if (value == null) { return false; }

        // Upper-cases both strings with the current culture before comparing.
        return (value.ToUpper() == filter.ToUpper());
    }

    /// <summary>
    /// Prints the node, then recurses into every node whose Parent is that node, in pool order,
    /// giving a depth-first walk in which each level scans the whole pool. Columns are average,
    /// min, max and total microseconds, then call count; e.g. a Total of 300 over 3 calls prints an
    /// average of 100.00. Indent is nine spaces per level beyond the first, so roots are not
    /// indented.
    /// </summary>
    private void WriteNodes(ProfileNode node, int number_of_tabs, float tics_per_microsecond)
    {
        if (node != null)
        {
            float avg_usec = (float)node.TotalMicroseconds / (float)node.Calls / tics_per_microsecond;
            float min_usec = node.MinMicroseconds / tics_per_microsecond;
            float max_usec = node.MaxMicroseconds / tics_per_microsecond;
            float tot_usec = node.TotalMicroseconds / tics_per_microsecond;

            // Depth 1 and 2 nodes get a blank line before them.
            if (number_of_tabs <= 2) { writer.WriteLine(); }       // report top functions in a way that they stand out

            writer.Write("{0:#,###0.00}: {1:#,###0.00}, {2:#,###0.00}, {3:#,###0.00}, {4} - ", avg_usec, min_usec, max_usec, tot_usec, node.Calls);
            for (int i = 1; i < number_of_tabs; i++)
            {
                writer.Write("         ");
            }
            // An empty Category or Detail is left out of the line.
            if (node.Category != "") { writer.Write(node.Category); writer.Write(": "); }
            writer.Write(node.Label);

            if (node.Detail != "")
            {
                writer.Write(" (");
                writer.Write(node.Detail);
                writer.Write(")");
            }


            writer.WriteLine();
        }

        for (int i = 0; i < nodeCount; i++)
        {
            ProfileNode n = nodes[i];
            if (n.Parent == node) { WriteNodes(n, number_of_tabs + 1, tics_per_microsecond); }
        }

    }

    private int ElapsedMicroseconds(Stopwatch stopWatch)  // the DotNet Diagnostic Tools "Stopwatch" don't give ".ElapsedMicroseconds", but give ".ElapsedTicks", and have a .Frequency...
    {
        // Converts ticks to seconds via Frequency, then scales to microseconds; e.g. with
        // Frequency 10,000,000, 25,000 ticks is 0.0025 s, giving 2500. The result fits in an int
        // only for spans below about 2,147 seconds.
        return ((int)(((double)stopWatch.ElapsedTicks / (double)Stopwatch.Frequency) * 1000000.0));
    }
}


class ProfileNode
{
    private ProfileNode parent = null;
    public ProfileNode Parent {
        get { return (parent); }
        set { parent = value; }
    }

    private String category;
    public String Category {
        get { return (category); }
        set { category = value; }
    }

    private String label;
    public String Label {
        get { return (label); }
        set { label = value; }
    }

    private String detail;
    public String Detail {
        get { return (detail); }
        set { detail = value; }
    }



    private Stopwatch timer;
    public Stopwatch Timer {
        get { return (timer); }
        set { timer = value; }
    }

    private int calls;
    public int Calls {
        get { return (calls); }
        set { calls = value; }
    }

    private int minMicroseconds;
    public int MinMicroseconds {
        get { return (minMicroseconds); }
        set { minMicroseconds = value; }
    }

    private int maxMicroseconds;
    public int MaxMicroseconds {
        get { return (maxMicroseconds); }
        set { maxMicroseconds = value; }
    }

    private int totalMicroseconds;
    public int TotalMicroseconds {
        get { return (totalMicroseconds); }
        set { totalMicroseconds = value; }
    }

    public ProfileNode()
    {
        Init("", "", "", null);
    }

    public void Init(String path, String func, String args, ProfileNode par)
    {
        Parent = par;

        Category = path;
        Label = func;
        Detail = args;

        Timer = new Stopwatch();
        Timer.Start();

        Calls = 0;

        MinMicroseconds = int.MaxValue;
        MaxMicroseconds = 0;
        TotalMicroseconds = 0;
    }
}

/*
 * Opens a profiler scope on construction and closes it in End with the same category, name and
 * option. Dispose calls End, so a using block closes the scope even when its body throws.
 */
using System;
class TraceScope : IDisposable {
    string Category;
    string Name;
    string Option;

    public TraceScope(string category, string name, string option = "") {
        Category = category;
        Name = name;
        Option = option;

        Profiler.Instance.BeginScope(category, name, option);
    }
    
    public void End() {
        Profiler.Instance.EndScope(Category, Name, Option);
    }

    public void Dispose() {
        End();
    }
}

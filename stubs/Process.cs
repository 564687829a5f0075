// Stand-in for opening a document with the program associated with it (the Hangul word
// processor for .hwp), which Mono cannot do here ("Access denied"). Compiled only off Windows.
// It names the document on standard output and opens nothing.
namespace System.Diagnostics
{
    internal class Process
    {
        public static void Start(string fileName)
        {
            Console.WriteLine("open " + fileName);
        }
    }
}

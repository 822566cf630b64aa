// The library's start: a short caller that plays the measurement program.
using System;

namespace GdtExample
{
    internal static class Program
    {
        private static int Main()
        {
            Console.WriteLine("GdtAnalysis example");
            return 0;
        }
    }
}

using System;
using System.Linq;

namespace DocNavi
{
    /// <summary>
    /// Stands in for a COM client: creates the Kernel, calls the IKernel member named by the first
    /// argument with the rest as its string arguments, and prints the result.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            IKernel kernel = new Kernel();
            object result = typeof(IKernel).GetMethod(args[0]).Invoke(kernel, args.Skip(1).ToArray<object>());
            Console.WriteLine(result);
        }
    }
}

using System;
using BRIROVAN.DotNetJ;

// Uses Java objects from .NET through the dynamic API.
// Run: mono DynamicExample.exe [java://127.0.0.1:1604] [words...]
class Program
{
    static void Main(string[] args)
    {
        string url = args.Length > 0 ? args[0] : "java://127.0.0.1:1604";

        // A java.util.ArrayList, filled from the command line and read back.
        var list = new JavaObject(url, "java.util.ArrayList");
        for (int i = 1; i < args.Length; i++)
            list.Invoke("add", ParameterTypeNames.STRING, args[i]);
        list.Invoke("sort", "java.util.Comparator", null);
        Console.WriteLine("sorted by Java: " + list.Invoke("toString"));

        // A Java int array, written from .NET and summed in Java.
        var squares = new JavaArray(url, ParameterTypeNames.INT, new[] { 5 });
        for (int i = 0; i < squares.Length; i++)
            squares[i] = i * i;
        JavaObject arrays = JavaActivator.GetObject(url + "/java?java.util.Arrays");
        Console.WriteLine("squares: " + arrays.Invoke("toString", "*int[]", squares));

        // A static call and a static field.
        JavaObject math = JavaActivator.GetObject(url + "/java?java.lang.Math");
        Console.WriteLine("Math.max(3, 9) = " + math.Invoke("max", new[] { ParameterTypeNames.INT, ParameterTypeNames.INT }, new object[] { 3, 9 }));
        Console.WriteLine("Math.PI = " + math["PI"]);
    }
}

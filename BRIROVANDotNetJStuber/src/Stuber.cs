/*
 * Command-line front end that reads options, a channel URL and Java class names. It asks the Java
 * side for the full set of classes and interfaces and passes that list to Generator.CreateProxies.
 * Output and reference paths are made absolute, and dotnetj.dll is added when no reference names
 * it. Errors are printed to the console instead of being thrown.
 */
using System;
using System.IO;
using System.Collections;
using System.CodeDom.Compiler;

namespace BRIROVAN.DotNetJ.Stuber
{
	public class Stuber
	{
		public static void Main(string[] args)
		{
			bool readingOptions = true;
			string channel = null;
			ArrayList cnames = new ArrayList();
			string [] refPaths = null;
			string outputFile = null;

			if (args == null) args = new string[0];

			foreach (string arg in args) {
				if (readingOptions) {
					// Options are recognised only before the first other argument; after it,
					// anything, even "/out:", counts as the channel or a class name.
					if (arg.StartsWith("/out:")) {
						outputFile = arg.Substring(5);
					}
					else if (arg.StartsWith("/ref:")) {
						refPaths = arg.Substring(5).Split(';');
					}
					else {
						// The argument that ends option reading falls through to the block below
						// and becomes the channel URL.
						readingOptions = false;
					}
				}
				if (!readingOptions) {
					if (channel == null) {
						channel = arg;
					}
					else {
						cnames.Add(arg);
					}
				}
			}

			if (channel == null || cnames.Count == 0) {
				PrintUsage();
				return;
			}

			string [] classes = new string[cnames.Count];
			cnames.CopyTo(classes);
			if (outputFile == null) {
   				// "java.util.Vector", for instance, gives "java.util.Vector.dll", resolved against
   				// the working directory.
   				outputFile = classes[0] + ".dll";
			}
			outputFile = (new FileInfo(outputFile)).FullName;

			if (refPaths == null) refPaths = new string [0];

			bool dotNetJFound = false;
			for (int i=0; i<refPaths.Length; i++) {
				// This is a case-sensitive substring match, so "lib\dotnetj.dll" counts and
				// "DotNetJ.dll" does not.
				if (refPaths[i].IndexOf("dotnetj.dll") >= 0) {
					dotNetJFound = true;
				}
				refPaths[i] = (new FileInfo(refPaths[i])).FullName;
			}
			if (!dotNetJFound) {
				string [] newRefPaths = new string[refPaths.Length + 1];
				refPaths.CopyTo(newRefPaths, 1);
				// Added first and resolved against the working directory.
				newRefPaths[0] = (new FileInfo("dotnetj.dll")).FullName;
				refPaths = newRefPaths;
			}
	
			JavaObject res = (JavaObject) JavaActivator.GetObject(channel + "/java?com.brirovan.dotnetj.server.Helper").Invoke("getClasses", "string[]", classes);
			// The Java call returns a thrown exception as the result object; its message is used
			// only when getMessage returns a string.
			if (res.IsException) {
				string msg = null;
				object tmp = res.Invoke("getMessage");
				if (tmp is string) {
					msg = (string)tmp;
				}
				Console.WriteLine((msg != null ? "Unexpected error : " + msg : "Unexpected error"));
				return;
			}

			JavaArray classArray = (JavaArray) res.Invoke("getClasses");
			JavaArray usedClassArray = (JavaArray) res.Invoke("getUsedClasses");
			JavaArray interfaceArray = (JavaArray) res.Invoke("getInterfaces");
			JavaArray usedInterfaceArray = (JavaArray) res.Invoke("getUsedInterfaces");
			// The four lists are concatenated in this order and replace the requested names as the
			// input to CreateProxies.
			classes = new string [classArray.Length + usedClassArray.Length + interfaceArray.Length + usedInterfaceArray.Length];
			for (int i = 0; i < classArray.Length; i++) {
				classes[i] = (string) classArray[i];
			}
			for (int j = 0; j < usedClassArray.Length; j++) {
				classes[j + classArray.Length] = (string) usedClassArray[j];
			}
			for (int j = 0; j < interfaceArray.Length; j++) {
				classes[j + classArray.Length + usedClassArray.Length] = (string) interfaceArray[j];
			}
			for (int j = 0; j < usedInterfaceArray.Length; j++) {
				classes[j + classArray.Length + usedClassArray.Length + interfaceArray.Length] = (string) usedInterfaceArray[j];
			}

			Generator gen = new Generator();
			try {
				CompilerErrorCollection errors = gen.CreateProxies(classes, outputFile, refPaths, channel);
				if (errors.Count > 0) {
					foreach (CompilerError e in errors) {
						Console.WriteLine(e.ErrorText);
					}
				}
			}
			catch (Exception e) {
				Console.WriteLine("Unexpected error : {0}", e.Message);
			}
		}

		private static void PrintUsage()
		{
			Console.WriteLine("Usage : Stuber [Options] ChannelUrl JavaClassNames");
			Console.WriteLine("  Options :");
			Console.WriteLine("  /out:OutputFile (If not specified, the assembly is given an arbitrary name and is generated in the working directory)");
			Console.WriteLine("  /ref:ReferencedAssembliesFiles (Semi-colon separated list)");
		}
	}
}

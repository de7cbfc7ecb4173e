/*
 * Turns a list of fully qualified Java class names into a C# proxy assembly. CreateProxies groups
 * the names by package and renames package segments that would clash in C# namespace lookup. It
 * then builds one CodeDom namespace per package with a type per class, each filled from a
 * ClassNode that queries the Java side over the channel. The same compile unit is written out as
 * C# source and compiled against the given references. Members carry JavaType and JavaMethod
 * attributes holding the Java names, and each class method body only throws DotNetJException.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using BRIROVAN.DotNetJ;

namespace BRIROVAN.DotNetJ.Stuber
{
	public class Generator
	{
		/// <summary>
		/// Replaced at the start of each CreateProxies call and used by every type created during
		/// it.
		/// </summary>
		private string _channelUrl;
		private Component _comp;
		/// <summary>
		/// One statement instance is shared by every stub method body and by the parameterless
		/// java.lang.Object constructor.
		/// </summary>
		private CodeStatement throwEx = new CodeThrowExceptionStatement(
			new CodeObjectCreateExpression(typeof(DotNetJException), new CodeExpression[0]));

		public Generator()
		{}

		public CompilerErrorCollection CreateProxies(string[] classes, string destPath, string[] refPaths, string channelUrl)
		{
			// An empty array is rejected with the same exception as null; refPaths is treated the
			// same way.
			if (classes == null || classes.Length == 0) {
				throw new ArgumentNullException("classes");
			}
			if (destPath == null) {
				throw new ArgumentNullException("destPath");
			}
			if (refPaths == null || refPaths.Length == 0) {
				throw new ArgumentNullException("refPaths");
			}
			if (channelUrl == null) {
				throw new ArgumentNullException("channelUrl");
			}
			_channelUrl = channelUrl;
			_comp = new Component();

			foreach (string fullClassName in classes) {
				// Splits at the last dot, so "java.util.Vector" goes to package "java.util" as
				// class "Vector".
				int idx = fullClassName.LastIndexOf('.');
				string packageName = fullClassName.Substring(0, idx);
				string className = fullClassName.Substring(idx+1);
				
				Package pack = _comp.FindPackage(packageName);
				if (pack == null) {
					pack = new Package(packageName);
					_comp.AddPackage(pack);
				}
				pack.Classes.Add(className);
			}

			// Must run before any type is created, because base-type names and FindTransformedType
			// read Package.TransformedName, which is null until then.
			TransformPackages();

			CodeCompileUnit unit = new CodeCompileUnit();

			foreach (Package p in _comp.Packages) {
				CodeNamespace package = new CodeNamespace(NormalizeName(p.TransformedName));
				unit.Namespaces.Add(package);
				foreach (string className in p.Classes) {
					package.Types.Add(CreateClass(p, className));
				}
			}

			// Crear el archivo de salida.
			ICodeGenerator generator = new CSharpCodeProvider().CreateGenerator();
			// The source goes to destPath plus ".cs", so "Vector.dll" gives "Vector.dll.cs", while
			// the assembly goes to destPath itself.
			StreamWriter sw = new StreamWriter(destPath + ".cs");
			generator.GenerateCodeFromCompileUnit(unit, new IndentedTextWriter(sw), new CodeGeneratorOptions());
			sw.Close();


			ICodeCompiler compiler = new CSharpCodeProvider().CreateCompiler();
			CompilerParameters cp = new CompilerParameters();
			cp.GenerateExecutable = false;
			cp.IncludeDebugInformation = false;
			cp.TreatWarningsAsErrors = false;
			cp.OutputAssembly = destPath;

			foreach (string refPath in refPaths) {
				cp.ReferencedAssemblies.Add(refPath);
			}

			// Compiles from the compile unit, not from the file just written; compiler errors are
			// returned, not thrown.
			CompilerResults res = compiler.CompileAssemblyFromDom(cp, unit);
			return res.Errors;
		}

		// Nombres de package que no pueden existir en .NET.
		// El resultado es que se les tiene que añadir un underscore al final.
		private static readonly string[] kws = 
										{"event", "struct", "as", "explicit", "base", "extern", 
													"object", "bool", "operator", "out", "fixed", "override", 
													"params", "typeof", "uint", "foreach", "ulong", "checked", 
													"unchecked", "readonly", "unsafe", "implicit", "ref", "ushort", 
													"in", "using", "decimal", "sbyte", "virtual", 
													"sealed", "delegate", "internal", "is", "sizeof", "lock", 
													"stackalloc", "enum", "namespace", "value", "System" };

		/// <summary>
		/// For each ordered pair of packages, if the first segment of one appears past position 0
		/// in the other, that inner segment gets "_" appended, at its first match only. With
		/// "java.lang" and "org.java.util", the second becomes "org.java_.util", so inside it a
		/// type name starting with "java." still resolves from the root namespace instead of to the
		/// nested one.
		/// </summary>
		private void TransformPackages()
		{
			// Split all the package names
			IList packages = _comp.Packages;
			string [] packageNames = new string[packages.Count];
			for (int i=0; i<packageNames.Length; i++) {
				packageNames[i] = ((Package)packages[i]).Name;
			}

			// These arrays come from Split and are edited in place; index 0 is never changed, so
			// each package's first segment stays the same for every comparison.
			Array [] parts = new Array [packageNames.Length];

			for (int i=0; i<packageNames.Length; i++) {
				parts[i] = packageNames[i].Split('.');
			}

			// Transform each one if it clash with any other

			for (int i=0; i<parts.Length; i++) {
				for (int j=0; j<parts.Length; j++) {
					if (i != j) {
						string s = (string)parts[j].GetValue(0);
						for (int k=1; k<parts[i].Length; k++) {
							if (s == (string)parts[i].GetValue(k)) {
								parts[i].SetValue(s + "_", k);
								break;
							}
						}
					}
				}
			}

			// Indexes Packages by the same position as packageNames, so the list must not change
			// between the two loops.
			for (int i=0; i<packageNames.Length; i++) {
				Package p = (Package)_comp.Packages[i];
				string transfm = "";
				for (int j=0; j<parts[i].Length; j++) {
					transfm += "." + (string)parts[i].GetValue(j);
				}
				if (transfm.Length > 0) {
					transfm = transfm.Substring(1);
				}
				p.TransformedName = transfm;
			}
		}

		/// <summary>
		/// Appends "_" to a whole name found in kws, to each keyword segment except the last, and
		/// then to the whole string if its last segment is a keyword. "a.event.b" gives
		/// "a.event_.b" and "a.b.out" gives "a.b.out_". Comparison is case-sensitive, so "Object"
		/// is unchanged while "object" becomes "object_".
		/// </summary>
		internal static string NormalizeName(string pn)
		{
			for (int i=0; i<kws.Length; i++) {
				if (pn == kws[i]) {
					return kws[i] + "_";
				}
			}
			string[] segments = pn.Split('.');
			for (int j=0; j<segments.Length-1; j++) {
				if (Array.IndexOf(kws, segments[j]) >= 0) {
					segments[j] += "_";
				}
			}
			pn = String.Join(".", segments);
			for (int i=0; i<kws.Length; i++) {
				if (pn.EndsWith("." + kws[i])) {
					pn = pn + "_";
					break;
				}
			}
			return pn;
		}

		/// <summary>
		/// Resolves a reference type to its proxy name, so "java.util.Map$Entry" gives the
		/// transformed package plus "Map_Entry"; the Java package must already be in the Component,
		/// so the type's package has to be in the list given to CreateProxies.
		/// </summary>
		private string FindTransformedType(ParameterInfo inf)
		{
			Package p = _comp.FindPackage(inf.Package);
			return NormalizeName(p.TransformedName) + "." + inf.NormalizedClassName;
		}

		private CodeTypeDeclaration CreateInterface(Package p, string className)
		{
			CodeTypeDeclaration interf = new CodeTypeDeclaration(NormalizeName(className).Replace('$', '_'));
			interf.TypeAttributes = TypeAttributes.Interface | TypeAttributes.Public;

			// Reuses a node already registered as an interface; otherwise reading the description
			// registers a fresh one.
			ClassNode inf = _comp.FindInterface(p.Name + "." + className);
			if (inf == null) {
				inf = new ClassNode(p, className, _comp, _channelUrl);
			}

			interf.CustomAttributes.Add(new CodeAttributeDeclaration("BRIROVAN.DotNetJ.JavaType", 
				new CodeAttributeArgument(new CodePrimitiveExpression(inf.FullName))));

			// Interface members are emitted as abstract declarations with no body.
			foreach (MethodInfo met in inf.Methods) {
				interf.Members.Add(CreateMethod(met, true, inf));
			}
			return interf;
		}


		private CodeTypeDeclaration CreateClass(Package p, string className)
		{
			// Only classes are searched here; an interface is recognised through IsInterface and
			// handed to CreateInterface, which finds it again in the interface list.
			ClassNode inf = _comp.FindClass(p.Name + "." + className);

			if (inf == null) {
				inf = new ClassNode(p, className, _comp, _channelUrl);
			}

			if (inf.IsInterface) {
				return CreateInterface(p, className);
			}

			CodeTypeDeclaration classe = new CodeTypeDeclaration(inf.NormalizedName);

			classe.CustomAttributes.Add(new CodeAttributeDeclaration("BRIROVAN.DotNetJ.JavaType", 
				new CodeAttributeArgument(new CodePrimitiveExpression(inf.FullName))));

			if (inf.IsAbstract) {
				classe.TypeAttributes = TypeAttributes.Abstract | TypeAttributes.Public;
			}
			else {
				classe.TypeAttributes = TypeAttributes.Public;
			}

			// java.lang.Object is the root of the proxy hierarchy and derives from
			// MarshalByRefObject; every other class derives from its parent's proxy.
			if (inf.Package.Name == "java.lang" && inf.Name == "Object") {
				classe.BaseTypes.Add(new CodeTypeReference(typeof(MarshalByRefObject)));
			}
			else {
				classe.BaseTypes.Add(NormalizeName(inf.Parent.Package.TransformedName) + "." + inf.Parent.NormalizedName);
			}

			ClassNode[] ifaces = inf.Interfaces;
			for (int i=0; i<ifaces.Length; i++) {
				classe.BaseTypes.Add(NormalizeName(ifaces[i].Package.TransformedName) + "." + ifaces[i].NormalizedName);
			}

			// Each Java constructor becomes a public constructor, shaped by CreateConstructor.
			MethodInfo[] cons = inf.Constructors;
			for (int i=0; i<cons.Length; i++) {
				classe.Members.Add(CreateConstructor(cons[i], inf));
			}

			// .NET constructor
			CodeConstructor ctor = new CodeConstructor();
			// This extra constructor takes an __Internal value and passes it to the parent's
			// matching constructor; java.lang.Object does not chain because its base is
			// MarshalByRefObject. FamilyOrAssembly makes it protected internal.
			ctor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(__Internal), "__p"));
			if (inf.Package.Name != "java.lang" || inf.Name != "Object") {
				ctor.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression("__p"));
			}
			ctor.Attributes = MemberAttributes.FamilyOrAssembly;
			classe.Members.Add(ctor);

			MethodInfo[] methods = inf.Methods;
			foreach (MethodInfo met in methods) {
				classe.Members.Add(CreateMethod(met, false, inf));
			}
			return classe;
		}

		private CodeMemberMethod CreateMethod(MethodInfo met, bool interfaceMethod, ClassNode inf)
		{
			CodeMemberMethod m = new CodeMemberMethod();
			m.Name = met.NormalizedName;

			if (!interfaceMethod) {
				// Overrides is true when an ancestor declares the same signature, or for an
				// abstract copy of an interface method that an ancestor already declares abstract.
				if (met.Overrides) {
					m.Attributes = MemberAttributes.Public | MemberAttributes.Override;
				}
				else {
					m.Attributes = MemberAttributes.Public;
				}
				// IsAbstract is not consulted here, so abstract copies also get a public stub that
				// throws.
				m.Statements.Add(throwEx);
			}
			else {
				m.Attributes = MemberAttributes.Abstract;
			}

			// The attribute keeps the Java name, which can differ from the C# name, so a method
			// "lock" is emitted as "lock_".
			CodeAttributeDeclaration attrDecl = new CodeAttributeDeclaration("BRIROVAN.DotNetJ.JavaMethod", 
				new CodeAttributeArgument(new CodePrimitiveExpression(met.Name)));

			m.CustomAttributes.Add(attrDecl);

			AddParams(met, m, attrDecl);
			AddMethodReturnType(met, m);

			return m;
		}

		private CodeConstructor CreateConstructor(MethodInfo con, ClassNode inf)
		{
			CodeConstructor ctor = new CodeConstructor();
			ctor.Attributes = MemberAttributes.Public;

			// Only the parameterless constructor of java.lang.Object skips chaining and throws;
			// every other constructor passes __Internal.__0 to the base.
			if (inf.Package.Name != "java.lang" || inf.Name != "Object" || con.Parameters.Count > 0) {
				ctor.BaseConstructorArgs.Add(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(__Internal)), "__0"));
			}
			else {
				ctor.Statements.Add(throwEx);
			}

			CodeAttributeDeclaration attrDecl = new CodeAttributeDeclaration("BRIROVAN.DotNetJ.JavaMethod", 
				new CodeAttributeArgument(new CodePrimitiveExpression("#ctor")));
			ctor.CustomAttributes.Add(attrDecl);

			AddParams(con, ctor, attrDecl);
			return ctor;
		}

		/// <summary>
		/// Parameters are named p1, p2 and so on in order; primitives and java.lang.String map to
		/// .NET types, and other types map to generated proxies. Arrays get rank TableNDims, so
		/// Java int[][] is declared with rank 2. ParameterTypes lists each element type name
		/// without brackets.
		/// </summary>
		private void AddParams(MethodInfo inf, CodeMemberMethod method, CodeAttributeDeclaration attrDecl)
		{
			// With no parameters, the attribute gets no ParameterTypes argument.
			if (inf.Parameters.Count > 0) {
				int pn = 0;
				CodeExpression [] paramInf = new CodeExpression[inf.Parameters.Count];

				foreach (ParameterInfo par in inf.Parameters) {
					pn++;
					bool isValType = IsValType(par.Type);
					if (par.TableNDims == 0) {
						if (isValType) {
							method.Parameters.Add(new CodeParameterDeclarationExpression(GetDNType(par.Type), "p" + pn));
						}
						else {
							method.Parameters.Add(new CodeParameterDeclarationExpression(FindTransformedType(par), "p" + pn));
						}
						paramInf[pn-1] = new CodePrimitiveExpression(par.Type);
					}
					else {
						if (isValType) {
							method.Parameters.Add(new CodeParameterDeclarationExpression(
								new CodeTypeReference(new CodeTypeReference(GetDNType(par.Type)), par.TableNDims), 
								"p" + pn));
						}
						else {
							method.Parameters.Add(new CodeParameterDeclarationExpression(
								new CodeTypeReference(FindTransformedType(par), par.TableNDims), "p" + pn));
						}
						paramInf[pn-1] = new CodePrimitiveExpression(par.Type);
					}
				}
				CodeAttributeArgument attrArg = new CodeAttributeArgument("ParameterTypes", 
					new CodeArrayCreateExpression(typeof(String), paramInf));
				attrDecl.Arguments.Add(attrArg);
			}
		}

		private void AddMethodReturnType(MethodInfo inf, CodeMemberMethod method)
		{
			// A void return leaves the CodeDom default return type.
			if (inf.ReturnType.Type != "void") {
				bool isValType = IsValType(inf.ReturnType.Type);
				if (inf.ReturnType.TableNDims == 0) {
					if (isValType) {
						method.ReturnType = new CodeTypeReference(GetDNType(inf.ReturnType.Type));
					}
					else {
						method.ReturnType = new CodeTypeReference(FindTransformedType(inf.ReturnType));
					}
				}
				else {
					if (isValType) {
						method.ReturnType = new CodeTypeReference(
							new CodeTypeReference(GetDNType(inf.ReturnType.Type)),
							inf.ReturnType.TableNDims);
					}
					else {
						method.ReturnType = new CodeTypeReference(
							new CodeTypeReference(FindTransformedType(inf.ReturnType)), 
							inf.ReturnType.TableNDims);
					}
				}
			}
		}

		/// <summary>
		/// Picks out the types GetDNType can map; java.lang.String is included because it maps to
		/// System.String instead of to a proxy.
		/// </summary>
		private static bool IsValType(string javaType)
		{
			if (javaType == "boolean") return true;
			if (javaType == "byte") return true;
			if (javaType == "short") return true;
			if (javaType == "char") return true;
			if (javaType == "int") return true;
			if (javaType == "float") return true;
			if (javaType == "long") return true;
			if (javaType == "double") return true;
			if (javaType == "java.lang.String") return true;
			return false;
		}

		/// <summary>
		/// Returns null for anything IsValType rejects, which is why callers check IsValType first.
		/// </summary>
		private static Type GetDNType(string javaType)
		{
			if (javaType == "boolean") return typeof(bool);
			if (javaType == "byte") return typeof(byte);
			if (javaType == "short") return typeof(short);
			if (javaType == "char") return typeof(char);
			if (javaType == "int") return typeof(int);
			if (javaType == "float") return typeof(float);
			if (javaType == "long") return typeof(long);
			if (javaType == "double") return typeof(double);
			if (javaType == "java.lang.String") return typeof(string);
			return null;
		}

	}
}

/*
 * Builds the model of one Java class or interface from a semicolon-separated description fetched
 * over the channel and, once the description is read, registers the node in the shared Component.
 * A first entry of "$i" marks an interface, whose other entries are all methods. For a class,
 * "extends" and "implements" entries link to other nodes, which are looked up in the Component or
 * built recursively, and every other entry becomes a MethodInfo. After a class is read, interface
 * methods it does not implement are added as abstract copies. Method lookup walks the parent
 * chain.
 */
using BRIROVAN.DotNetJ;
using System;

namespace BRIROVAN.DotNetJ.Stuber
{
	internal class ClassNode
	{
		/// <summary>
		/// Set only by an "extends" entry; it stays null for a root class, which ends the recursion
		/// in FindMethod and TreeInterfaces.
		/// </summary>
		private ClassNode _Parent;
		private Package _Package;
		private string _Name;
		private string _NormalizedName;
		private bool _IsAbstract = false;
		private bool _IsInterface = false;
		private System.Collections.ArrayList _Interfaces = new System.Collections.ArrayList();
		private System.Collections.ArrayList _Constructors = new System.Collections.ArrayList();
		/// <summary>
		/// Keyed by MethodInfo.Info, "name(argTypes)", so overloads get separate entries and a
		/// repeated signature collides.
		/// </summary>
		private System.Collections.Hashtable _Methods = new System.Collections.Hashtable();

		internal ClassNode(Package p, string name, Component comp, string channelUrl)
		{
			_Package = p;
			_Name = name;
			// '$' is not valid in a C# identifier, so "Map$Entry" becomes "Map_Entry".
			_NormalizedName = Generator.NormalizeName(name).Replace('$', '_');

			string classDesc = (string) JavaActivator.GetObject(channelUrl + "/java?com.brirovan.dotnetj.classinfo.ClassInfo").Invoke("getClassInfo", ParameterTypeNames.STRING, _Package.Name + "." + _Name);
			string[] desc = classDesc.Split(';');

			// When the first entry is empty, nothing is read and the node is never added to the
			// Component.
			if (desc.Length > 0 && desc[0] != null && desc[0].Length > 0)
			{
				if (desc[0] == "$i")
				{
					_IsInterface = true;
					MakeInterface(desc, comp);
				}
				else
				{
					MakeClass(desc, comp, channelUrl);
				}
			}
		}

		internal string FullName
		{
			get { return _Package.Name + "." + _Name; }
		}

		internal string Name
		{
			get { return _Name; }
		}

		internal Package Package
		{
			get { return _Package; }
		}

		internal ClassNode Parent
		{
			get { return _Parent; }
		}

		internal string NormalizedName
		{
			get { return _NormalizedName; }
		}

		internal ClassNode [] Interfaces
		{
			get
			{
				ClassNode [] list = new ClassNode [_Interfaces.Count];
				_Interfaces.CopyTo(list);
				return list;
			}
		}

		internal ClassNode [] TreeInterfaces
		{
			get
			{
				// Ancestors' interfaces come first, root first; an interface implemented at
				// several levels appears once per level.
				if (_Parent == null) {
					return Interfaces;
				}

				ClassNode [] parentInterfaces = _Parent.TreeInterfaces;
				ClassNode [] list = new ClassNode [parentInterfaces.Length + _Interfaces.Count];
				parentInterfaces.CopyTo(list, 0);
				_Interfaces.CopyTo(list, parentInterfaces.Length);
				return list;
			}
		}

		internal bool IsInterface
		{
			get { return _IsInterface; }
		}

		internal bool IsAbstract
		{
			get { return _IsAbstract; }
			set { _IsAbstract = value; }
		}

		internal MethodInfo [] Constructors
		{
			get
			{
				MethodInfo [] list = new MethodInfo [_Constructors.Count];
				_Constructors.CopyTo(list);
				return list;
			}
		}

		internal MethodInfo FindMethod(string info)
		{
			// The nearest declaration wins: the own table first, then each ancestor in turn; null
			// when no class in the chain declares the signature.
			MethodInfo met = (MethodInfo) _Methods[info];
			if (met == null && _Parent != null) {
				met = _Parent.FindMethod(info);
			}
			return met;
		}

		internal MethodInfo [] Methods
		{
			get
			{
				MethodInfo [] list = new MethodInfo [_Methods.Count];
				// The order follows Hashtable enumeration, not the order of the description.
				_Methods.Values.CopyTo(list, 0);
				return list;
			}
		}


		private void MakeClass(string[] desc, Component comp, string channelUrl)
		{
			foreach (string line in desc)
			{
				if (line != null && line.Length != 0)
				{
					// Entries are handled in order, and MethodInfo reads Parent when it computes
					// Overrides, so the "extends" entry must come before member entries.
					if (line.StartsWith("extends ")) {
						ClassNode p = comp.FindClass(line.Substring(8));
						if (p == null) {
							string [] sname = SplitFullName(line.Substring(8));
							// The new node reads its own description and registers itself before
							// returning, so a later FindClass for the same name reuses it.
							p = new ClassNode(comp.FindPackage(sname[0]), sname[1], comp, channelUrl);
						}
						_Parent = p;
					}
					else if (line.StartsWith("implements "))
					{
						// Names are separated by single spaces, so "implements
						// java.io.Serializable java.lang.Cloneable" gives two interfaces.
						string[] ifaceNames = line.Substring(11).Split(' ');
						for (int i=0; i<ifaceNames.Length; i++)
						{
							ClassNode iface = comp.FindInterface(ifaceNames[i]);
							if (iface == null) {
								string [] sname = SplitFullName(ifaceNames[i]);
								iface = new ClassNode(comp.FindPackage(sname[0]), sname[1], comp, channelUrl);
							}
							_Interfaces.Add(iface);
						}
					}
					else {
						MethodInfo m = new MethodInfo(line, this);
						if (m.IsConstructor) {
							_Constructors.Add(m);
						}
						else {
							// Hashtable.Add throws ArgumentException if two entries share a
							// signature.
							_Methods.Add(m.Info, m);
						}
					}
				}
			}
			// Runs last, once Parent and all interfaces are known.
			CheckAbstractInterfaceMethods();
			comp.AddClass(this);
		}

		private void CheckAbstractInterfaceMethods()
		{
			foreach (ClassNode i in TreeInterfaces) {
				foreach (MethodInfo met in i.Methods) {
					// Interface methods with no body in this class or an ancestor are added as
					// abstract copies, which also makes the class abstract; Overrides is set when an
					// ancestor declares that signature abstract.
					MethodInfo found = FindMethod(met.Info);
					// The own-table check stops a second copy when the same interface appears at
					// more than one level of TreeInterfaces, since Add would throw on the repeated
					// key.
					if (_Methods[met.Info] == null && (found == null || found.IsAbstract)) {
						MethodInfo mi = met.AbstractCopy(found != null);
						_Methods.Add(mi.Info, mi);
						_IsAbstract = true;
					}
				}
			}
		}



		private void MakeInterface(string[] desc, Component comp)
		{
			foreach (string line in desc)
			{
				if (line != null && line.Length != 0 && !line.StartsWith("$i"))
				{
					MethodInfo m = new MethodInfo(line, this);
					// Unlike MakeClass, a repeated signature is skipped instead of added.
					if (_Methods[m.Info] == null) {
						_Methods.Add(m.Info, m);
					}
				}
			}
			comp.AddInterface(this);
		}

		private static string[] SplitFullName(string s)
		{
			// Splits at the last dot: "java.util.Map$Entry" gives "java.util" and "Map$Entry".
			int i = s.LastIndexOf('.');
			string[] res = new string[2];
			res[0] = s.Substring(0, i);
			res[1] = s.Substring(i+1);
			return res;
		}
	}
}

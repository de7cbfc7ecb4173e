/*
 * Registry shared by one generation run. Packages, classes and interfaces are kept in separate
 * lists in insertion order and found by linear search on the exact name, so FindClass never
 * returns an interface and FindInterface never returns a class.
 */
using System.Collections;

namespace BRIROVAN.DotNetJ.Stuber
{
	internal class Component
	{
		private ArrayList _packages = new ArrayList();
		private ArrayList _classes = new ArrayList();
		private ArrayList _interfaces = new ArrayList();

		internal Component()
		{
		}

		internal Package FindPackage(string packageName)
		{
			foreach (Package p in _packages)
			{
				if (p.Name == packageName) return p;
			}
			return null;
		}

		internal ClassNode FindClass(string fullName)
		{
			foreach (ClassNode c in _classes)
			{
				if (c.FullName == fullName) return c;
			}
			return null;
		}

		internal ClassNode FindInterface(string fullName)
		{
			foreach (ClassNode c in _interfaces)
			{
				if (c.FullName == fullName) return c;
			}
			return null;
		}

		internal void AddPackage(Package p)
		{
			_packages.Add(p);
		}

		internal void AddClass(ClassNode c)
		{
			_classes.Add(c);
		}

		internal void AddInterface(ClassNode c)
		{
			_interfaces.Add(c);
		}

		/// <summary>
		/// Returns the live list; Generator.TransformPackages relies on its order matching the
		/// index it uses when writing TransformedName back.
		/// </summary>
		internal IList Packages
		{
			get { return _packages; }
		}
	}
}

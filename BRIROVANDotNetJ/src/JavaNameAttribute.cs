/*
 * Attaches a Java name to .NET code. JavaTypeAttribute goes on classes and interfaces, while
 * JavaMethodAttribute goes on constructors and methods. Both pass the name to the abstract base,
 * which exposes it read-only through Name.
 */
using System;

namespace BRIROVAN.DotNetJ
{
    public abstract class JavaNameAttribute : Attribute
    {
        private string _name;

        public JavaNameAttribute(string name)
        {
            _name = name;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class |
                    AttributeTargets.Interface)]
    public class JavaTypeAttribute : JavaNameAttribute
    {
        public JavaTypeAttribute(string name) : base(name) {}
    }

    [AttributeUsage(AttributeTargets.Constructor |
                    AttributeTargets.Method)]
    public class JavaMethodAttribute : JavaNameAttribute
    {
        /// <summary>
        /// Stays null until ParameterTypes is set; the setter stores the array it is given rather
        /// than a copy.
        /// </summary>
        private string[] mParams;

        public JavaMethodAttribute(string name) : base(name) {}

        public string[] ParameterTypes
        {
            get
            {
                return mParams;
            }
            set
            {
                mParams = value;
            }
        }
    }
}

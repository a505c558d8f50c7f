/*
 * Holds one plugin setting as a declared type, a name and a value; plugins pass these in arrays
 * through GetParameters, SetParameters and CheckParameters.
 */
using System;

namespace Plugin
{
    public class Parameter
    {
        private Type type;
        private String name;
        private Object value;

        public Parameter(Type _type, String _name, Object _value)
        {
            this.type = _type;
            this.name = _name;
            this.value = _value;
        }

        public Type GetParameterType()
        {
            return this.type;
        }

        public String GetParameterName()
        {
            return this.name;
        }

        public Object GetValue()
        {
            return this.value;
        }

        /// <summary>
        /// The new value is not checked against the declared type.
        /// </summary>
        public void SetValue(Object _value)
        {
            this.value = _value;
        }

        /// <summary>
        /// Only the references are copied, so a value of reference type is shared by the original
        /// and the clone.
        /// </summary>
        public Parameter Clone()
        {
            return new Parameter(this.type, this.name, this.value);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Groups child parameters in the order of the descriptor's Elements; child i is created from
    /// descriptor element i.
    /// </summary>
    class StructParameter : ControllerParameter
    {
        private readonly object _lock = new object();

        public List<ControllerParameter> Elements
        {
            get;
            private set;
        }

        public StructParameter(ControllerParameterDescriptor descriptor) : base(descriptor)
        {
            // Any descriptor that is not a StructParameterDescriptor makes sd null, and the loop
            // below then throws.
            StructParameterDescriptor sd = descriptor as StructParameterDescriptor;
            
            Elements = new List<ControllerParameter>();
            foreach (var e in sd.Elements)
            {
                Elements.Add(e.CreateStoreInstance());
            }
        }

        public override object Value
        {
            get
            { lock (_lock)
                {
                    //first, aggregate the current values in the Elements and create a list with those values.
                    var l = new List<object>();
                    foreach (var c in Elements)
                    {
                        l.Add(c.Value);
                    }
                    return l;
                }
            }
            set
            {
                // Only a List<object> is accepted; the list Value returns can be passed back in.
                var v = value as List<object>;

                if (v != null)
                {
                    lock (_lock)
                    {
                        //loop through all values, setting the associated element to the value.
                        for (int i = 0; i<v.Count; i++)
                        {
                            Elements[i].Value = v[i];
                        }
                    }
                }
                else
                    throw new ArgumentException("Unexpected values for the value setter");
            }
        }

        public override int Update(byte[] bytes, int offset = 0)
        {
            //update the individual elements.
            var count = 0;
            if (bytes == null) throw new ArgumentNullException("bytes");
            for (int i = 0; i < Elements.Count; i++)
            {
                // Each child reads on from where the previous one ended, so children are laid out
                // back to back from the offset. Once the buffer is used up, the remaining children
                // are skipped.
                if (offset + count < bytes.Length)
                    count += Elements[i].Update(bytes, offset + count);
            }
            return count;
        }

        public override byte[] GetBytes()
        {
            // The elements' bytes back to back, in element order.
            lock(_lock)
                return Elements.SelectMany(e => e.GetBytes()).ToArray();
        }

        public override void RestoreBytes(byte[] bytes)
        {
            Update(bytes, 0);
        }

        public override bool SetValue(string newValue)
        {
            return SetElements(newValue, (element, text) => element.SetValue(text));
        }

        /// <summary>
        /// The elements' export values, tab delimited, in element order.
        /// </summary>
        public override string ExportValue()
        {
            return string.Join("\t", Elements.Select(e => e.ExportValue()));
        }

        public override bool ImportValue(string importText)
        {
            return SetElements(importText, (element, text) => element.ImportValue(text));
        }

        /// <summary>
        /// Hands each tab delimited field to its element; the text must hold one field per element.
        /// </summary>
        private bool SetElements(string text, Func<ControllerParameter, string, bool> setElement)
        {
            var fields = (text ?? string.Empty).Split('\t');
            if (fields.Length != Elements.Count)
                return false;

            lock (_lock)
            {
                var result = true;
                for (int i = 0; i < fields.Length; i++)
                    result &= setElement(Elements[i], fields[i]);
                return result;
            }
        }
    }
}

using System;
using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Groups child parameters in the order of the descriptor's Elements; child i is created from
    /// descriptor element i.
    /// </summary>
    class StructParameter : ControllerParameter
    {
        private readonly object _lock = new object();
        protected byte[] _bytes;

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
                        var bt = new List<byte>();
                        //loop through all values, setting the associated element to the value, then aggregate the resulting bytes.
                        for (int i = 0; i<v.Count; i++)
                        {
                            Elements[i].Value = v[i];
                            bt.AddRange(Elements[i].GetBytes());
                        }
                        // The cached bytes are rebuilt only here, so Update and RestoreBytes do
                        // not change what GetBytes returns.
                        _bytes = bt.ToArray();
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
                // Each child reads from the running count, so children are laid out back to back.
                // Once the buffer is used up, the remaining children are skipped.
                if (count < bytes.Length)
                    count += Elements[i].Update(bytes, count);
            }
            // The offset argument is never used; reading always starts at index 0.
            return count;
        }

        public override byte[] GetBytes()
        {
            // Returns null until Value has been set.
            lock(_lock)
                return _bytes;
        }

        public override void RestoreBytes(byte[] bytes)
        {
            Update(bytes, 0);
        }

        public override bool SetValue(string newValue)
        {
            lock (_lock)
            {

            }

            return false;
        }

        public override string ExportValue()
        {
            return "";
        }

        public override bool ImportValue(string importText)
        {
            return false;
        }
    }
}

/*
 * Declares the protobuf-net contracts that Protobuf.Deserialize decodes each log record into. A
 * DataLogEntry holds an optional millisecond offset, a packed date, a time value and a repeated
 * ParameterEntry list. Each ParameterEntry holds a required id and typed, nullable values. Both
 * classes implement IExtensible, so field numbers they don't declare are kept in a per-instance
 * extension object rather than lost.
 */
#pragma warning disable CS1591, CS0612

namespace datalogging
{
  [global::ProtoBuf.ProtoContract(Name="ParameterEntry")]
  public class ParameterEntry : global::ProtoBuf.IExtensible
  {
    private uint? _paramID;
    
    /// <summary>
    /// Each value field stays null when its tag is absent; the CSV writer relies on this, since
    /// null formats as empty text and only the present value shows.
    /// </summary>
    private bool? _bool_value = default(bool?);
    
    private uint? _u32_value = default(uint?);
    
    private int? _s32_value = default(int?);
    
    private ulong? _u64_value = default(ulong?);
    
    private long? _s64_value = default(long?);
    
    private float? _float_value = default(float?);
    
    private double? _double_value = default(double?);

    private global::ProtoBuf.IExtension extensionObject;

    public ParameterEntry() {}
    
    /// <summary>
    /// TwosComplement encodes the id as a plain varint.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"paramID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint? paramID
    {
      get { return _paramID; }
      set { _paramID = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"bool_value", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool? bool_value
    {
      get { return _bool_value; }
      set { _bool_value = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"u32_value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint? u32_value
    {
      get { return _u32_value; }
      set { _u32_value = value; }
    }

    /// <summary>
    /// ZigZag maps small negatives to small varints, so -1 takes one byte instead of ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"s32_value", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int? s32_value
    {
      get { return _s32_value; }
      set { _s32_value = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"u64_value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    public ulong? u64_value
    {
      get { return _u64_value; }
      set { _u64_value = value; }
    }

    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"s64_value", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long? s64_value
    {
      get { return _s64_value; }
      set { _s64_value = value; }
    }

    /// <summary>
    /// FixedSize writes the float as four raw bytes (fixed32) rather than a varint.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"float_value", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float? float_value
    {
      get { return _float_value; }
      set { _float_value = value; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"double_value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double? double_value
    {
      get { return _double_value; }
      set { _double_value = value; }
    }

    /// <summary>
    /// protobuf-net calls this to store or fetch unknown fields; with createIfMissing true, the
    /// extension object is allocated on first use.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
  [global::ProtoBuf.ProtoContract(Name="DataLogEntry")]
  public class DataLogEntry : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Offsets are relative: the CSV writer subtracts the first record's offset from each record's
    /// offset to get elapsed milliseconds.
    /// </summary>
    private uint? _millisecond_offset;
    
    /// <summary>
    /// Packed with the day in bits 0–4, the zero-based month in bits 5–8 and the year from bit 9,
    /// as Protobuf.Deserialize decodes it.
    /// </summary>
    private uint? _date;
    
    /// <summary>
    /// Read as milliseconds since midnight, and used only when date is also present.
    /// </summary>
    private uint? _time;

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Created once and exposed with no setter, so protobuf-net adds decoded entries into this
    /// list; it is empty, never null, when a record has no parameters.
    /// </summary>
    private readonly global::System.Collections.Generic.List<datalogging.ParameterEntry> _parameters = new global::System.Collections.Generic.List<datalogging.ParameterEntry>();

    public DataLogEntry() {}
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"millisecond_offset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint? millisecond_offset
    {
      get { return _millisecond_offset; }
      set { _millisecond_offset = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"date", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint? date
    {
      get { return _date; }
      set { _date = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint? time
    {
      get { return _time; }
      set { _time = value; }
    }

    /// <summary>
    /// Tags 4 through 7 are undeclared here, so any such fields go to the extension object.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, Name = @"parameters", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<datalogging.ParameterEntry> parameters
    {
      get { return _parameters; }
    }

  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }
  
}

#pragma warning restore CS1591, CS0612

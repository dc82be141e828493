/*
 * Carries one virtual-machine disk record (three strings, one int and two longs) across a Thrift
 * protocol. Each property setter records presence in the public __isset flags. Write and ToString
 * consult those flags, so only fields that were assigned, by a caller or by Read, reach the wire
 * or the text. Read walks the incoming fields by numeric ID and routes each known ID that has the
 * expected wire type through the setters, skipping everything else. IDs 1 to 6 and their wire
 * types must match between Read and Write for a round trip to hold.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace RPC.VM
{
  /// <summary>
  /// VMDisk 描述虚拟机磁盘信息
  /// </summary>
  [Serializable]
  public partial class VMDisk : TBase
  {
    /// <summary>
    /// These backing fields hold values only. Presence is tracked separately in __isset, so a size
    /// or channel of zero can still be told apart from one that was never set.
    /// </summary>
    private string _strUuid;
    private string _strName;
    private string _strStoragePath;
    private int _iChannel;
    private long _llSizeAlloc;
    private long _llSizeReal;

    public string StrUuid
    {
      get
      {
        return _strUuid;
      }
      set
      {
        // The flag is set even when the value is null. Write still omits a null string because it
        // also tests for null.
        __isset.strUuid = true;
        this._strUuid = value;
      }
    }

    public string StrName
    {
      get
      {
        return _strName;
      }
      set
      {
        __isset.strName = true;
        this._strName = value;
      }
    }

    public string StrStoragePath
    {
      get
      {
        return _strStoragePath;
      }
      set
      {
        __isset.strStoragePath = true;
        this._strStoragePath = value;
      }
    }

    /// <summary>
    /// 磁盘的通道 0，第一个磁盘1-29其他磁盘 2  系统磁盘为0 其他磁盘为
    /// </summary>
    public int IChannel
    {
      get
      {
        return _iChannel;
      }
      set
      {
        // Setting the flag here means an explicit 0 is serialized, while a channel that was never
        // assigned, also 0, is not.
        __isset.iChannel = true;
        this._iChannel = value;
      }
    }

    public long LlSizeAlloc
    {
      get
      {
        return _llSizeAlloc;
      }
      set
      {
        __isset.llSizeAlloc = true;
        this._llSizeAlloc = value;
      }
    }

    public long LlSizeReal
    {
      get
      {
        return _llSizeReal;
      }
      set
      {
        __isset.llSizeReal = true;
        this._llSizeReal = value;
      }
    }


    /// <summary>
    /// This is a public mutable struct field, so callers can clear a flag directly, e.g.
    /// disk.__isset.llSizeReal = false, to keep an assigned value off the wire without changing it.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool strUuid;
      public bool strName;
      public bool strStoragePath;
      public bool iChannel;
      public bool llSizeAlloc;
      public bool llSizeReal;
    }

    public VMDisk()
    {
    }

    /// <summary>
    /// Reads fields until the Stop marker, matching each by ID, so wire order does not matter.
    /// Fields absent from the stream are left untouched, so reading into a reused instance keeps
    /// earlier values and their flags.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      // Paired with the decrement in finally, so the protocol's depth counter is restored even
      // when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }
          switch (field.ID)
          {
            case 1:
              // A known ID that arrives with an unexpected wire type is skipped rather than
              // misread, which keeps the stream aligned for the next field.
              if (field.Type == TType.String)
              {
                StrUuid = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.String)
              {
                StrName = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.String)
              {
                StrStoragePath = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.I32)
              {
                IChannel = iprot.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.I64)
              {
                LlSizeAlloc = iprot.ReadI64();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.I64)
              {
                LlSizeReal = iprot.ReadI64();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped whole, so a sender with extra fields can still be read.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Emits the set fields in ascending ID order and ends with a field-stop marker, which Read
    /// relies on to end its loop.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("VMDisk");
        oprot.WriteStructBegin(struc);
        // One TField instance is reused. Each block overwrites Name, Type and ID before
        // WriteFieldBegin, so those three assignments must stay together.
        TField field = new TField();
        if (StrUuid != null && __isset.strUuid) {
          field.Name = "strUuid";
          field.Type = TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrUuid);
          oprot.WriteFieldEnd();
        }
        if (StrName != null && __isset.strName) {
          field.Name = "strName";
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrName);
          oprot.WriteFieldEnd();
        }
        if (StrStoragePath != null && __isset.strStoragePath) {
          field.Name = "strStoragePath";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrStoragePath);
          oprot.WriteFieldEnd();
        }
        if (__isset.iChannel) {
          field.Name = "iChannel";
          field.Type = TType.I32;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(IChannel);
          oprot.WriteFieldEnd();
        }
        if (__isset.llSizeAlloc) {
          field.Name = "llSizeAlloc";
          field.Type = TType.I64;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(LlSizeAlloc);
          oprot.WriteFieldEnd();
        }
        if (__isset.llSizeReal) {
          field.Name = "llSizeReal";
          field.Type = TType.I64;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(LlSizeReal);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists only the present fields, with __first deciding where separators go. With only StrName
    /// "d1" and IChannel 0 set, the result is "VMDisk(StrName: d1, IChannel: 0)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("VMDisk(");
      bool __first = true;
      if (StrUuid != null && __isset.strUuid) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrUuid: ");
        __sb.Append(StrUuid);
      }
      if (StrName != null && __isset.strName) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrName: ");
        __sb.Append(StrName);
      }
      if (StrStoragePath != null && __isset.strStoragePath) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrStoragePath: ");
        __sb.Append(StrStoragePath);
      }
      if (__isset.iChannel) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("IChannel: ");
        __sb.Append(IChannel);
      }
      if (__isset.llSizeAlloc) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("LlSizeAlloc: ");
        __sb.Append(LlSizeAlloc);
      }
      if (__isset.llSizeReal) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("LlSizeReal: ");
        __sb.Append(LlSizeReal);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}

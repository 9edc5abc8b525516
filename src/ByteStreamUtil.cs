/*
 * Reads and writes binary data as little-endian integers, ASCII strings and four-byte colors.
 * ByteStreamReader walks a byte array with one position that every Read advances. ByteStreamWriter
 * appends into a growing buffer and hands out only the written bytes. Values must be read back in
 * the same order and widths they were written.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;

public sealed class ByteStreamReader
{
    private byte[] _d;
    private int _s;
    private int _p;
    private bool _ok;

    public ByteStreamReader()
    {

    }
    /// <summary>
    /// Loads a TextAsset from Resources, keeps its bytes and unloads the asset; ok turns true only
    /// when this load finds the asset.
    /// </summary>
    public ByteStreamReader(string p)
    {
        TextAsset ta = Resources.Load<TextAsset>(p);
        if (ta != null)
        {
            _ok = true;
            _p = 0;
            _d = ta.bytes;
            _s = _d.Length;
            Resources.UnloadAsset(ta);
        }
    }
    public ByteStreamReader(byte[] b)
    {
        if (b != null)
        {
            _d = b;
            _s = b.Length;
            _p = 0;
        }
        else
        {
            _d = null;
            _s = 0;
            _p = 0;
        }
    }

    public bool ok { get { return _ok; } }
    public int Position { get { return _p; } }
    public int Size { get { return _s; } }

    /// <summary>
    /// Moves the position by pCount; a negative count moves it back.
    /// </summary>
    public void Skip(int pCount)
    { _p += pCount; }

    /// <summary>
    /// Reads a two-byte length, then that many ASCII bytes, matching WriteLString.
    /// </summary>
    public string ReadLString()
    {
        int len = ReadShort();
        return ReadString(len);
    }

    public string ReadString(int pLength)
    {
        // A zero or negative length returns an empty string and leaves the position where it was.
        if (pLength <= 0)
        {
            return string.Empty;
        }
        var s = Encoding.ASCII.GetString(_d, _p, pLength);
        _p += pLength;
        return s;
    }

    public byte ReadByte()
    {
        byte v = _d[_p];
        _p++;
        return v;
    }

    public short ReadShort()
    {
        // Byte 0 is the low byte: 0x34 then 0x12 give 0x1234. The cast to short makes 0xFF 0xFF
        // read as -1.
        int v = _d[_p] | _d[_p + 1] << 8;
        _p += 2;
        return (short)v;
    }

    public int ReadInt()
    {
        int v = _d[_p] | _d[_p + 1] << 8 | _d[_p + 2] << 16 | _d[_p + 3] << 24;
        _p += 4;
        return v;
    }

    public long ReadLong()
    {
        // Both halves are built as uint so the low half is zero-extended when combined; a signed
        // low half with bit 31 set would fill the high 32 bits with ones.
        uint m1 = ((uint)_d[_p] | (uint)_d[_p + 1] << 8 | (uint)_d[_p + 2] << 16 | (uint)_d[_p + 3] << 24);
        uint m2 = ((uint)_d[_p + 4] | (uint)_d[_p + 5] << 8 | (uint)_d[_p + 6] << 16 | (uint)_d[_p + 7] << 24);
        long v = (long)m2 << 32 | m1;
        _p += 8;
        return v;
    }
    public float ReadFloat()
    {
        // BitConverter uses the machine's byte order, as WriteFloat does, so floats round-trip
        // between machines of the same order.
        float v = System.BitConverter.ToSingle(_d, _p);
        _p += 4;
        return v;
    }
    public double ReadDouble()
    {
        double v = System.BitConverter.ToDouble(_d, _p);
        _p += 8;
        return v;
    }
    public Color32 ReadColor()
    {
        byte r = ReadByte();
        byte g = ReadByte();
        byte b = ReadByte();
        byte a = ReadByte();
        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// A missing file leaves the previous data and position as they were.
    /// </summary>
    public void LoadFromFile(string pFileName)
    {
        if (File.Exists(pFileName) == true)
        {
            byte[] d = System.IO.File.ReadAllBytes(pFileName);
            if (d != null)
            {
                _d = d;
                _s = d.Length;
                _p = 0;
            }
            else
            {
                _d = null;
                _s = 0;
                _p = 0;
            }
        }
    }
    /// <summary>
    /// Uses the given array itself, reading from start; Size reports size as passed. A null array
    /// leaves everything as it was.
    /// </summary>
    public void LoadFromByteArray(byte[] datas, int start, int size)
    {
        if (datas != null)
        {
            _d = datas;
            _s = size;
            _p = start;
        }
    }
}
public class ByteStreamWriter
{
    private byte[] _d;
    private int _t;
    private int _p;

    public ByteStreamWriter() : this(0)
    {
    }
    public ByteStreamWriter(int pCapacity)
    {
        _d = new byte[pCapacity];
        _t = pCapacity;
        _p = 0;
    }

    /// <summary>
    /// Grows when a write would reach or pass the capacity, by the write's length or at least 128
    /// bytes. Capacity 0 and a 4-byte write give 128; position 100, capacity 128 and a 200-byte
    /// write give 328.
    /// </summary>
    private void EnsureCapacity(int v)
    {
        if (_p + v >= _t)
        {
            _t += v > 128 ? v : 128;
            Array.Resize(ref _d, _t);
        }
    }

    public void WriteByte(byte v)
    {
        EnsureCapacity(1);
        _d[_p] = v;
        _p += 1;
    }
    public void WriteShort(short v)
    {
        EnsureCapacity(2);
        _d[_p] = (byte)v;
        _d[_p + 1] = (byte)(v >> 8);
        _p += 2;
    }
    public void WriteInt(int v)
    {
        EnsureCapacity(4);
        _d[_p] = (byte)v;
        _d[_p + 1] = (byte)(v >> 8);
        _d[_p + 2] = (byte)(v >> 16);
        _d[_p + 3] = (byte)(v >> 24);
        _p += 4;
    }
    public void WriteLong(long v)
    {
        EnsureCapacity(8);
        _d[_p] = (byte)v;
        _d[_p + 1] = (byte)(v >> 8);
        _d[_p + 2] = (byte)(v >> 16);
        _d[_p + 3] = (byte)(v >> 24);
        _d[_p + 4] = (byte)(v >> 32);
        _d[_p + 5] = (byte)(v >> 40);
        _d[_p + 6] = (byte)(v >> 48);
        _d[_p + 7] = (byte)(v >> 56);
        _p += 8;
    }
    public void WriteFloat(float v)
    {
        byte[] bytes = BitConverter.GetBytes(v);
        Write(bytes, 0, bytes.Length);
    }
    public void WriteDouble(double v)
    {
        byte[] bytes = BitConverter.GetBytes(v);
        Write(bytes, 0, bytes.Length);
    }
    public void Write(byte[] pData, int pOfs, int pLen)
    {
        EnsureCapacity(pLen);
        Array.Copy(pData, pOfs, _d, _p, pLen);
        _p += pLen;
    }
    public void WriteString(string v)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(v);
        Write(bytes, 0, bytes.Length);
    }
    public void WriteLString(string v)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(v);
        WriteShort((short)bytes.Length);
        Write(bytes, 0, bytes.Length);
    }
    public void WriteColor(Color32 v)
    {
        WriteByte(v.r);
        WriteByte(v.g);
        WriteByte(v.b);
        WriteByte(v.a);
    }
    public int Position { get { return _p; } }
    /// <summary>
    /// Size equals the bytes written, not the buffer capacity.
    /// </summary>
    public int Size { get { return _p; } }

    /// <summary>
    /// Returns a new array holding only the written bytes.
    /// </summary>
    public byte[] ToArray()
    {
        byte[] datas = new byte[_p];
        Array.Copy(_d, datas, _p);
        return datas;
    }

    /// <summary>
    /// Creates or overwrites the file with the written bytes only.
    /// </summary>
    public void SaveToFile(string pFileName)
    {
        using (FileStream fs = new FileStream(pFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
        {
            fs.Write(_d, 0, _p);
        }
    }
}

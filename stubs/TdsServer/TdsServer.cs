// Stand-in for SQL Server, so that SqlServerInformation runs here: a small TDS server on 127.0.0.1 at
// the port given as its argument. It is not SQL Server and keeps no data. It speaks as much TDS 7.4
// (the MS-TDS specification) as the SqlClient needs: pre-login, answering that it has no encryption,
// so none is used; login from any user; SQL batches. It answers two batches itself: sp_server_info
// with its own attribute rows, and DBCC CONCURRENCYVIOLATION(DISPLAY) with informational messages
// that give its own counters; only the login sa, the sysadmin, may run the latter. Any other batch
// gets an error message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

static class TdsServer
{
    private const byte SqlBatch = 0x01, TabularResult = 0x04, Login7 = 0x10, PreLogin = 0x12;
    private const ushort DoneCount = 0x10, DoneError = 0x02;
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS
    private static readonly DateTime Started = DateTime.Now;
    // Batches run, by how many connections were open at the time (the last counts ten or more).
    private static readonly long[] BatchesByConnections = new long[10];
    private static int openConnections;

    private static readonly string[,] ServerInfo =
    {
        { "1", "DBMS_NAME", "SQL Server stand-in" },
        { "2", "DBMS_VER", "SQL Server stand-in - 1.0 (TDS 7.4)\n\tAnswers sp_server_info and DBCC CONCURRENCYVIOLATION\n\tListening on 127.0.0.1\n" },
        { "10", "OWNER_TERM", "owner" },
        { "11", "TABLE_TERM", "table" },
    };

    static void Main(string[] args)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    private static void Serve(TcpClient client)
    {
        Interlocked.Increment(ref openConnections);
        try
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                byte type;
                byte[] message;
                string user = null;
                while ((message = Receive(stream, out type)) != null)
                {
                    if (type == PreLogin)
                        Send(stream, PreLoginResponse());
                    else if (type == Login7)
                    {
                        // The user name's offset and length in characters stand at 40 and 42.
                        user = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 40), BitConverter.ToUInt16(message, 42) * 2);
                        Send(stream, LoginResponse());
                    }
                    else if (type == SqlBatch)
                        Send(stream, BatchResponse(message, user));
                }
            }
        }
        catch (IOException)
        {
        }
        finally
        {
            Interlocked.Decrement(ref openConnections);
        }
    }

    /// <summary>One message: the payloads of its packets up to the one marked end of message; null at the end of the stream.</summary>
    private static byte[] Receive(Stream stream, out byte type)
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        do
        {
            if (!ReadFully(stream, header))
                return null;
            type = header[0];
            byte[] payload = new byte[(header[2] << 8 | header[3]) - header.Length];
            if (!ReadFully(stream, payload))
                return null;
            message.Write(payload, 0, payload.Length);
        } while ((header[1] & 0x01) == 0);
        return message.ToArray();
    }

    private static bool ReadFully(Stream stream, byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                return false;
        return true;
    }

    /// <summary>Sends a tabular result as one packet, marked end of message.</summary>
    private static void Send(Stream stream, byte[] payload)
    {
        int length = payload.Length + 8;
        byte[] header = { TabularResult, 0x01, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 };
        stream.Write(header, 0, header.Length);
        stream.Write(payload, 0, payload.Length);
    }

    private static byte[] PreLoginResponse()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID (empty), MARS (off).
        byte[][] options = { new byte[] { 1, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        MemoryStream response = new MemoryStream();
        int offset = options.Length * 5 + 1;
        for (int token = 0; token < options.Length; offset += options[token].Length, token++)
            response.Write(new byte[] { (byte)token, (byte)(offset >> 8), (byte)offset, 0, (byte)options[token].Length }, 0, 5);
        response.WriteByte(0xFF);
        foreach (byte[] option in options)
            response.Write(option, 0, option.Length);
        return response.ToArray();
    }

    private static byte[] LoginResponse()
    {
        return Tokens(w =>
        {
            Token(w, 0xE3, t => { t.Write((byte)1); BVarChar(t, "master"); BVarChar(t, ""); });
            Token(w, 0xE3, t => { t.Write((byte)7); t.Write((byte)Collation.Length); t.Write(Collation); t.Write((byte)0); });
            Token(w, 0xAD, t =>
            {
                t.Write((byte)1);
                t.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar(t, "SQL Server stand-in");
                t.Write(new byte[] { 1, 0, 0, 0 });
            });
            Done(w, 0, 0);
        });
    }

    private static byte[] BatchResponse(byte[] message, string user)
    {
        // The batch text follows the ALL_HEADERS block, whose first four bytes give its length.
        int headers = BitConverter.ToInt32(message, 0);
        string batch = Encoding.Unicode.GetString(message, headers, message.Length - headers).Trim();
        lock (BatchesByConnections)
            BatchesByConnections[Math.Min(openConnections, BatchesByConnections.Length) - 1]++;

        if (string.Equals(batch, "sp_server_info", StringComparison.OrdinalIgnoreCase))
            return Tokens(w =>
            {
                w.Write((byte)0x81);
                w.Write((ushort)3);
                Column(w, "attribute_id", t => t.Write((byte)0x38));
                Column(w, "attribute_name", t => NVarCharType(t, 60));
                Column(w, "attribute_value", t => NVarCharType(t, 255));
                for (int row = 0; row < ServerInfo.GetLength(0); row++)
                {
                    w.Write((byte)0xD1);
                    w.Write(int.Parse(ServerInfo[row, 0]));
                    NVarChar(w, ServerInfo[row, 1]);
                    NVarChar(w, ServerInfo[row, 2]);
                }
                Done(w, DoneCount, ServerInfo.GetLength(0));
            });

        if (Regex.IsMatch(batch, @"^DBCC\s+CONCURRENCYVIOLATION\s*\(\s*DISPLAY\s*\)$", RegexOptions.IgnoreCase))
        {
            if (!string.Equals(user, "sa", StringComparison.OrdinalIgnoreCase))
                return Tokens(w =>
                {
                    Message(w, 0xAA, 2571, 14, "User '" + user + "' does not have permission to run DBCC CONCURRENCYVIOLATION.");
                    Done(w, DoneError, 0);
                });
            List<string> lines = new List<string> { "Batches by open connections since " + Started.ToString("yyyy-MM-dd HH:mm:ss") };
            lock (BatchesByConnections)
                for (int i = 0; i < BatchesByConnections.Length; i++)
                    lines.Add(string.Format("{0,11}{1,10}", i + 1, BatchesByConnections[i]));
            lines.Add("DBCC execution completed. If DBCC printed error messages, contact your system administrator.");
            return Tokens(w =>
            {
                foreach (string line in lines)
                    Message(w, 0xAB, 2528, 0, line);
                Done(w, 0, 0);
            });
        }

        return Tokens(w =>
        {
            Message(w, 0xAA, 50000, 16, "The SQL Server stand-in does not run this batch: " + batch);
            Done(w, DoneError, 0);
        });
    }

    private static byte[] Tokens(Action<BinaryWriter> write)
    {
        MemoryStream tokens = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(tokens))
            write(writer);
        return tokens.ToArray();
    }

    /// <summary>A token whose body is preceded by its length.</summary>
    private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
    {
        byte[] bytes = Tokens(body);
        w.Write(token);
        w.Write((ushort)bytes.Length);
        w.Write(bytes);
    }

    /// <summary>An INFO (0xAB) or ERROR (0xAA) token.</summary>
    private static void Message(BinaryWriter w, byte token, int number, byte severity, string text)
    {
        Token(w, token, t =>
        {
            t.Write(number);
            t.Write((byte)1);
            t.Write(severity);
            t.Write((ushort)text.Length);
            t.Write(Encoding.Unicode.GetBytes(text));
            BVarChar(t, "stand-in");
            BVarChar(t, "");
            t.Write(1);
        });
    }

    private static void Done(BinaryWriter w, ushort status, long rows)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write((ushort)0xC1);
        w.Write(rows);
    }

    private static void Column(BinaryWriter w, string name, Action<BinaryWriter> type)
    {
        w.Write(0);
        w.Write((ushort)0);
        type(w);
        BVarChar(w, name);
    }

    private static void NVarCharType(BinaryWriter w, int characters)
    {
        w.Write((byte)0xE7);
        w.Write((ushort)(characters * 2));
        w.Write(Collation);
    }

    private static void NVarChar(BinaryWriter w, string value)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(value);
        w.Write((ushort)bytes.Length);
        w.Write(bytes);
    }

    private static void BVarChar(BinaryWriter w, string value)
    {
        w.Write((byte)value.Length);
        w.Write(Encoding.Unicode.GetBytes(value));
    }
}

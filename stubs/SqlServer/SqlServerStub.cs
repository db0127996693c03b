// Stand-in for the restaurant's back-office SQL Server (part of the RestaurantBiz test setup):
// listens on 127.0.0.1 and speaks the TDS protocol (MS-TDS) with System.Data.SqlClient, one thread per connection,
// keeping one SQLite file per database in its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqlServerStub : IDisposable
    {
        readonly string dataDir;
        readonly TcpListener listener;
        readonly HashSet<TcpClient> clients = new HashSet<TcpClient>();

        /// <summary>The port listened on (useful when started with port 0).</summary>
        public int Port { get; }

        /// <param name="dataDir">folder of the databases, one SQLite file each (NAME.db)</param>
        /// <param name="port">TCP port on 127.0.0.1; 0 takes a free one</param>
        /// <param name="loads">database name -> T-SQL file run into it when its file is new</param>
        public SqlServerStub(string dataDir, int port, IDictionary<string, string> loads)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(this.dataDir);
            foreach (var load in loads ?? new Dictionary<string, string>())
            {
                if (DbFile(load.Key) != null) continue;
                string file = Path.Combine(this.dataDir, load.Key + ".db");
                try
                {
                    using (var db = Open(file)) new TSql(db).RunBatch(File.ReadAllText(load.Value), new List<Result>());
                }
                catch
                {
                    File.Delete(file);
                    throw;
                }
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "SQL Server stand-in" }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients) foreach (var c in clients) c.Dispose();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }   // stopped
                lock (clients) clients.Add(client);
                new Thread(() =>
                {
                    try { new Session(this, client.GetStream()).Run(); }
                    catch (Exception) { }   // client gone
                    finally
                    {
                        lock (clients) clients.Remove(client);
                        client.Dispose();
                    }
                }) { IsBackground = true }.Start();
            }
        }

        // The SQLite file of a database (names compare case-insensitively, as on SQL Server), null when there is none.
        internal string DbFile(string name)
        {
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            return Directory.GetFiles(dataDir, "*.db")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        internal static SqliteConnection Open(string file)
        {
            var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString());
            db.Open();
            return db;
        }
    }

    /// <summary>One client connection: PRELOGIN, LOGIN7, then SQL batches and RPCs, each answered with tokens.</summary>
    class Session
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        readonly SqlServerStub server;
        readonly Stream net;
        SqliteConnection db;
        TSql sql;
        byte packetId;

        public Session(SqlServerStub server, Stream net) { this.server = server; this.net = net; }

        public void Run()
        {
            try
            {
                while (Receive(out byte type, out byte[] data))
                {
                    var w = new BinaryWriter(new MemoryStream());
                    if (type == 0x10)
                    {
                        if (!Login(data, w)) { Send(w); return; }
                    }
                    else if (type == 0x12) PreLogin(w);
                    else if (type == 0x06) Done(w, 0xFD, 0x20, 0, -1);   // attention: acknowledged
                    else if (sql == null) Error(w, 0xFD, new TSqlError(18456, "Login failed: LOGIN7 expected."));
                    else if (type == 0x01) Batch(data, w);
                    else if (type == 0x03) Rpc(data, w);
                    else Error(w, 0xFD, new TSqlError(50000, $"Request type {type} is not supported."));
                    Send(w);
                }
            }
            finally { db?.Dispose(); }
        }

        // One message: packets up to the one with the EOM status bit (other status bits, e.g. RESETCONNECTION, are ignored).
        bool Receive(out byte type, out byte[] data)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            data = null;
            while (true)
            {
                if (!ReadFully(header)) return false;
                type = header[0];
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(body)) return false;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) break;
            }
            data = message.ToArray();
            return true;
        }

        bool ReadFully(byte[] buffer)
        {
            for (int n = 0, got; n < buffer.Length; n += got)
                if ((got = net.Read(buffer, n, buffer.Length - n)) == 0) return false;
            return true;
        }

        // Sends the tokens written to w as tabular-result packets of at most 4096 bytes.
        void Send(BinaryWriter w)
        {
            var bytes = ((MemoryStream)w.BaseStream).ToArray();
            int offset = 0;
            do
            {
                // Replies always go out in packets of at most 4096 bytes, whatever size the client
                // asked for in LOGIN7, whereas SQL Server uses the negotiated size.
                int n = Math.Min(4096 - 8, bytes.Length - offset);
                bool last = offset + n == bytes.Length;
                var packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = ++packetId;
                Array.Copy(bytes, offset, packet, 8, n);
                net.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < bytes.Length);
            net.Flush();
        }

        void PreLogin(BinaryWriter w)
        {
            // Encryption is always refused here, whatever the client offers, whereas SQL Server
            // can encrypt the connection; the stream stays plain TCP throughout.
            var options = new (byte Token, byte[] Data)[]
            {
                (0x00, new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }),   // VERSION 16.0.1000
                (0x01, new byte[] { 0x02 }),                      // ENCRYPTION: ENCRYPT_NOT_SUP
                (0x02, new byte[] { 0x00 }),                      // INSTOPT: ok
                (0x04, new byte[] { 0x00 }),                      // MARS: off
            };
            int offset = options.Length * 5 + 1;
            foreach (var o in options)
            {
                w.Write(o.Token);
                w.Write(BigEndian(offset));
                w.Write(BigEndian(o.Data.Length));
                offset += o.Data.Length;
            }
            w.Write((byte)0xFF);
            foreach (var o in options) w.Write(o.Data);
        }

        static byte[] BigEndian(int value) => new[] { (byte)(value >> 8), (byte)value };

        // LOGIN7: any user; the database is the one named, which must exist.
        bool Login(byte[] data, BinaryWriter w)
        {
            int packetSize = BitConverter.ToInt32(data, 8);
            string database = Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, 68), BitConverter.ToUInt16(data, 70) * 2);
            string file = server.DbFile(database);
            // A LOGIN7 naming no database fails with error 4060 here, whereas SQL Server would
            // open the login's default database.
            if (file == null)
            {
                Error(w, 0xFD, new TSqlError(4060, $"Cannot open database \"{database}\" requested by the login. The login failed."));
                return false;
            }
            db = SqlServerStub.Open(file);
            sql = new TSql(db);
            Token(w, 0xE3, b => { b.Write((byte)1); BVarChar(b, database); BVarChar(b, "master"); });           // ENVCHANGE database
            Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });  // ENVCHANGE collation
            Token(w, 0xE3, b => { b.Write((byte)4); BVarChar(b, packetSize.ToString()); BVarChar(b, "4096"); }); // ENVCHANGE packet size
            Token(w, 0xAD, b =>                                                                                  // LOGINACK
            {
                b.Write((byte)1);
                b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });   // TDS 7.4
                BVarChar(b, "Microsoft SQL Server");
                b.Write(new byte[] { 16, 0, 0x03, 0xE8 });
            });
            Done(w, 0xFD, 0, 0, -1);
            return true;
        }

        // SQL batch: ALL_HEADERS, then the text.
        void Batch(byte[] data, BinaryWriter w)
        {
            int start = BitConverter.ToInt32(data, 0);
            string text = Encoding.Unicode.GetString(data, start, data.Length - start);
            var results = new List<Result>();
            try { sql.RunBatch(text, results); }
            catch (TSqlError e)
            {
                WriteResults(w, results, 0xFD, true);
                Error(w, 0xFD, e);
                return;
            }
            if (results.Count == 0) Done(w, 0xFD, 0, 0, -1);
            WriteResults(w, results, 0xFD, false);
        }

        // RPC: ALL_HEADERS, procedure name, option flags, then NVARCHAR parameters (name, status, type info, value).
        void Rpc(byte[] data, BinaryWriter w)
        {
            int p = BitConverter.ToInt32(data, 0);
            var results = new List<Result>();
            try
            {
                int nameLength = BitConverter.ToUInt16(data, p);
                if (nameLength == 0xFFFF) throw new TSqlError(2812, "Calls of system procedures by id are not supported.");
                string name = Encoding.Unicode.GetString(data, p + 2, nameLength * 2);
                p += 2 + nameLength * 2 + 2;
                var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                while (p < data.Length)
                {
                    string pname = Encoding.Unicode.GetString(data, p + 1, data[p] * 2);
                    p += 1 + data[p] * 2 + 1;   // name, status flags
                    if (data[p] != 0xE7) throw new TSqlError(50000, $"Parameter {pname}: only NVARCHAR parameters are supported.");
                    int maxLength = BitConverter.ToUInt16(data, p + 1);
                    p += 1 + 2 + 5;   // type, max length, collation
                    parameters[pname] = maxLength == 0xFFFF ? ReadPlp(data, ref p) : ReadUsVarChar(data, ref p);
                }
                sql.RunProc(name, parameters, results);
            }
            catch (TSqlError e)
            {
                WriteResults(w, results, 0xFF, true);
                Error(w, 0xFE, e);
                return;
            }
            WriteResults(w, results, 0xFF, true);
            // The return status is always 0 here, whereas SQL Server sends the value the procedure
            // returns.
            w.Write((byte)0x79);   // RETURNSTATUS 0
            w.Write(0);
            Done(w, 0xFE, 0, 0, -1);
        }

        static string ReadUsVarChar(byte[] data, ref int p)
        {
            int length = BitConverter.ToUInt16(data, p);
            p += 2;
            if (length == 0xFFFF) return null;
            p += length;
            return Encoding.Unicode.GetString(data, p - length, length);
        }

        // NVARCHAR(MAX): total length (all ones = NULL), then chunks of length + bytes up to a zero length.
        static string ReadPlp(byte[] data, ref int p)
        {
            ulong total = BitConverter.ToUInt64(data, p);
            p += 8;
            if (total == ulong.MaxValue) return null;
            var text = new StringBuilder();
            for (int n; (n = BitConverter.ToInt32(data, p)) != 0; p += n)
                text.Append(Encoding.Unicode.GetString(data, p += 4, n));
            p += 4;
            return text.ToString();
        }

        // Result sets (COLMETADATA + ROWs, every column a nullable NVARCHAR) each closed by a DONE-kind token;
        // the last DONE is final unless more follows.
        static void WriteResults(BinaryWriter w, List<Result> results, byte doneToken, bool moreFollows)
        {
            for (int r = 0; r < results.Count; r++)
            {
                var result = results[r];
                if (result.Columns != null)
                {
                    w.Write((byte)0x81);
                    w.Write((ushort)result.Columns.Length);
                    foreach (var column in result.Columns)
                    {
                        // Every column is described as nullable NVARCHAR(4000) whatever its SQLite
                        // type, so the client reads all values, numbers and dates included, as
                        // strings, unlike SQL Server, which sends each column's own type.
                        w.Write(0);                 // user type
                        w.Write((ushort)0x0001);    // flags: nullable
                        w.Write((byte)0xE7);        // NVARCHAR(4000)
                        w.Write((ushort)8000);
                        w.Write(Collation);
                        BVarChar(w, column);
                    }
                    foreach (var row in result.Rows)
                    {
                        w.Write((byte)0xD1);
                        foreach (var value in row)
                        {
                            if (value == null) { w.Write((ushort)0xFFFF); continue; }
                            w.Write((ushort)(value.Length * 2));
                            w.Write(Encoding.Unicode.GetBytes(value));
                        }
                    }
                }
                bool more = moreFollows || r < results.Count - 1;
                Done(w, doneToken, more ? 0x01 : 0x00, result.CurCmd, result.Count);
            }
        }

        // DONE / DONEPROC / DONEINPROC: status (0x01 more, 0x02 error, 0x10 count, 0x20 attention), command, row count.
        static void Done(BinaryWriter w, byte token, int status, ushort curCmd, long count)
        {
            w.Write(token);
            w.Write((ushort)(status | (count >= 0 ? 0x10 : 0)));
            w.Write(curCmd);
            w.Write((ulong)Math.Max(count, 0));
        }

        static void Error(BinaryWriter w, byte doneToken, TSqlError e)
        {
            Token(w, 0xAA, b =>
            {
                b.Write(e.Number);
                b.Write((byte)1);    // state
                b.Write((byte)16);   // class: a user error
                b.Write((ushort)e.Message.Length);
                b.Write(Encoding.Unicode.GetBytes(e.Message));
                BVarChar(b, "STANDIN");
                BVarChar(b, "");
                b.Write(1);          // line
            });
            Done(w, doneToken, 0x02, 0, -1);
        }

        // A token with a USHORT length before its body.
        static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            var b = new BinaryWriter(new MemoryStream());
            body(b);
            var bytes = ((MemoryStream)b.BaseStream).ToArray();
            w.Write(token);
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}

// SQL Server stand-in. SQL Server cannot run on these machines, so this small server answers
// System.Data.SqlClient over TDS 7.4 on 127.0.0.1 (no encryption, any user and password) and
// stores in PostgreSQL through Npgsql. The database named at login is a PostgreSQL database,
// created on first use with the catalog views that the portal reads (Catalog.sql). T-SQL is
// rewritten by TSql.cs. Usage: SqlServerStandIn [port] [PostgreSQL connection string]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
	public static class Program
	{
		public static string PgConnection = "Host=localhost;Port=5432;Username=cylaria;Password=cylaria";

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
			if (args.Length > 1) PgConnection = args[1];
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				client.NoDelay = true;
				new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
			}
		}
	}

	/// <summary>
	/// One client connection: its messages in, its tokens out, one PostgreSQL connection.
	/// </summary>
	class Session
	{
		const byte SqlBatch = 1, Rpc = 3, Attention = 6, Login7 = 0x10, TransactionManager = 0x0E, PreLogin = 0x12;
		const ushort DoneMore = 1, DoneError = 2, DoneCount = 0x10, DoneAttn = 0x20;
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		static readonly HashSet<string> Prepared = new HashSet<string>();

		readonly TcpClient client;
		readonly Stream net;
		NpgsqlConnection pg;
		int packetSize = 4096;
		long transactionID = 0;

		public Session(TcpClient client)
		{
			this.client = client;
			net = client.GetStream();
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					byte status;
					byte[] msg = ReadMessage(out byte type, out status);
					if (msg == null) break;
					// SQL Server clears the whole session state on a connection reset, but here
					// only an open transaction is rolled back. That happens for either reset bit,
					// while SQL Server keeps the transaction on the reset that skips it.
					if ((status & 0x18) != 0 && transactionID != 0) EndTransaction("ROLLBACK");
					var t = new TokenWriter();
					switch (type)
					{
						case PreLogin: SendPreLogin(); continue;
						case Login7: DoLogin(msg, t); break;
						case SqlBatch: RunBatch(Encoding.Unicode.GetString(msg, HeadersLength(msg), msg.Length - HeadersLength(msg)), null, null, t, false); break;
						case Rpc: DoRpc(msg, t); break;
						case TransactionManager: DoTransaction(msg, t); break;
						// An attention is only answered with a DONE carrying the attention bit.
						// Each request has already run to its end before the next message is read,
						// so nothing is cancelled, unlike SQL Server, which stops the running
						// request.
						case Attention: t.Done(0xFD, DoneAttn, 0, 0); break;
						default: throw new InvalidDataException("TDS message type " + type);
					}
					Send(0x04, t.ToArray());
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("session ended: " + ex.Message);
			}
			finally
			{
				pg?.Dispose();
				client.Close();
			}
		}

		#region Packets
		byte[] ReadMessage(out byte type, out byte status)
		{
			var body = new MemoryStream();
			type = 0; status = 0;
			byte[] header = new byte[8];
			while (true)
			{
				if (!ReadFully(header, 8)) return null;
				if (body.Length == 0) { type = header[0]; status = header[1]; }
				int length = (header[2] << 8) | header[3];
				byte[] data = new byte[length - 8];
				if (!ReadFully(data, data.Length)) return null;
				body.Write(data, 0, data.Length);
				if ((header[1] & 1) != 0) return body.ToArray();
			}
		}

		bool ReadFully(byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = net.Read(buffer, read, count - read);
				if (n <= 0) return false;
				read += n;
			}
			return true;
		}

		void Send(byte type, byte[] payload)
		{
			int offset = 0, id = 1, max = packetSize - 8;
			do
			{
				int n = Math.Min(max, payload.Length - offset);
				bool last = offset + n >= payload.Length;
				byte[] packet = new byte[n + 8];
				packet[0] = type;
				packet[1] = (byte)(last ? 1 : 0);
				packet[2] = (byte)((n + 8) >> 8);
				packet[3] = (byte)(n + 8);
				packet[5] = 0x33;
				packet[6] = (byte)id++;
				Array.Copy(payload, offset, packet, 8, n);
				net.Write(packet, 0, packet.Length);
				offset += n;
			} while (offset < payload.Length);
			net.Flush();
		}

		static int HeadersLength(byte[] msg) => msg.Length >= 4 ? BitConverter.ToInt32(msg, 0) : 0;
		#endregion

		#region Login
		void SendPreLogin()
		{
			// VERSION 15.0, ENCRYPTION not supported, INSTOPT, THREADID, MARS off.
			byte[] options = {
				0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 4, 0x04, 0, 38, 0, 1, 0xFF,
				15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0, 0, 0, 0, 0x00 };
			Send(0x04, options);
		}

		void DoLogin(byte[] msg, TokenWriter t)
		{
			packetSize = Math.Max(512, BitConverter.ToInt32(msg, 8));
			string database = ReadLoginString(msg, 68);
			// An empty database name falls back to master, where SQL Server would use the login's
			// default database.
			if (database == "") database = "master";
			pg = Open(database);
			t.EnvChange(1, database, "master");
			t.EnvChangeBytes(7, Collation, new byte[0]);
			// LOGINACK: interface SQL, TDS 7.4, program name, version 15.0.2000.
			var ack = new MemoryStream();
			ack.WriteByte(1);
			ack.Write(new byte[] { 0x74, 0, 0, 4 }, 0, 4);
			TokenWriter.WriteBVarChar(ack, "Microsoft SQL Server");
			ack.Write(new byte[] { 15, 0, 0x07, 0xD0 }, 0, 4);
			t.Token(0xAD, ack.ToArray());
			t.EnvChange(4, packetSize.ToString(), packetSize.ToString());
			t.Done(0xFD, 0, 0, 0);
		}

		static string ReadLoginString(byte[] msg, int at)
		{
			int offset = BitConverter.ToUInt16(msg, at), length = BitConverter.ToUInt16(msg, at + 2);
			return Encoding.Unicode.GetString(msg, offset, length * 2);
		}

		/// <summary>
		/// Opens the PostgreSQL database of that name, creating it on first use.
		/// </summary>
		static NpgsqlConnection Open(string database)
		{
			// Names are lower-cased, so logins naming Portal and portal open the same PostgreSQL
			// database.
			database = database.ToLowerInvariant();
			var builder = new NpgsqlConnectionStringBuilder(Program.PgConnection) { Database = database, SearchPath = "public,dbo" };
			lock (Prepared)
			{
				var admin = new NpgsqlConnectionStringBuilder(Program.PgConnection) { Database = "postgres" };
				using (var cnn = new NpgsqlConnection(admin.ConnectionString))
				{
					cnn.Open();
					var exists = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = $1", cnn);
					exists.Parameters.Add(new NpgsqlParameter { Value = database });
					if (exists.ExecuteScalar() == null)
					{
						new NpgsqlCommand("CREATE DATABASE \"" + database.Replace("\"", "\"\"") + "\"", cnn).ExecuteNonQuery();
						Prepared.Remove(database);
					}
				}
				if (!Prepared.Contains(database))
				{
					using (var cnn = new NpgsqlConnection(builder.ConnectionString))
					{
						cnn.Open();
						string catalog = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Catalog.sql"));
						new NpgsqlCommand(catalog, cnn).ExecuteNonQuery();
						cnn.ReloadTypes();
					}
					Prepared.Add(database);
				}
			}
			var pg = new NpgsqlConnection(builder.ConnectionString);
			pg.Open();
			return pg;
		}
		#endregion

		#region Requests
		/// <summary>
		/// Runs the statements of a batch; on an error the rest is not run.
		/// </summary>
		void RunBatch(string sql, List<string> names, List<object> values, TokenWriter t, bool inProc)
		{
			List<string> statements;
			try { statements = TSql.Rewrite(sql, names); }
			catch (Exception ex) { Error(t, ex.Message, inProc); return; }
			if (statements.Count == 0) t.Done(inProc ? (byte)0xFF : (byte)0xFD, 0, 0, 0);
			for (int i = 0; i < statements.Count; i++)
			{
				bool last = i == statements.Count - 1;
				try
				{
					using var cmd = new NpgsqlCommand(statements[i], pg);
					if (values != null)
						foreach (object v in values)
							cmd.Parameters.Add(new NpgsqlParameter { Value = v ?? DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown });
					Execute(cmd, t, inProc, last);
				}
				catch (Exception ex)
				{
					// The batch stops at the first failing statement and its error ends the reply.
					// SQL Server by default goes on with the next statement after most
					// statement-level errors.
					Error(t, ex is PostgresException pe ? pe.MessageText : ex.Message, inProc);
					return;
				}
			}
		}

		void Error(TokenWriter t, string message, bool inProc)
		{
			t.Error(message);
			t.Done(inProc ? (byte)0xFF : (byte)0xFD, DoneError, 0, 0);
		}

		void Execute(NpgsqlCommand cmd, TokenWriter tokens, bool inProc, bool last)
		{
			var t = new TokenWriter();
			using (var reader = cmd.ExecuteReader())
			{
				ushort status = last || inProc ? (ushort)0 : DoneMore;
				if (reader.FieldCount > 0)
				{
					var types = new Type[reader.FieldCount];
					for (int i = 0; i < types.Length; i++) types[i] = reader.GetFieldType(i);
					t.ColMetadata(reader, types);
					long rows = 0;
					while (reader.Read())
					{
						t.Row(reader, types);
						rows++;
					}
					t.Done(inProc ? (byte)0xFF : (byte)0xFD, (ushort)(status | DoneCount), 0xC1, rows);
				}
				else if (reader.RecordsAffected >= 0)
					t.Done(inProc ? (byte)0xFF : (byte)0xFD, (ushort)(status | DoneCount), 0, reader.RecordsAffected);
				else t.Done(inProc ? (byte)0xFF : (byte)0xFD, status, 0, 0);
			}
			tokens.Append(t);
		}

		void DoRpc(byte[] msg, TokenWriter t)
		{
			var r = new TdsReader(msg, HeadersLength(msg));
			int nameLength = r.UShort();
			string proc = nameLength == 0xFFFF ? "#" + r.UShort() : r.Unicode(nameLength);
			r.UShort();
			var names = new List<string>();
			var values = new List<object>();
			while (!r.End)
			{
				string name = r.Unicode(r.Byte());
				r.Byte();
				names.Add(name);
				values.Add(r.Value());
			}
			if (proc == "#10" || proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				// sp_executesql: @stmt, @params (their declarations), then the values by name.
				string sql = (string)values[0];
				names.RemoveRange(0, Math.Min(2, names.Count));
				values.RemoveRange(0, Math.Min(2, values.Count));
				RunBatch(sql, names, values, t, true);
			}
			else
			{
				// A stored procedure is run as the PostgreSQL function of that name.
				var args = new List<string>();
				// Each RPC parameter becomes a PostgreSQL named argument. For example, @ID with
				// value 5 turns into "ID => @ID", and Rewrite then maps that to "ID => $1".
				for (int i = 0; i < names.Count; i++) args.Add(names[i].TrimStart('@') + " => @" + names[i].TrimStart('@'));
				var plain = names.ConvertAll(n => "@" + n.TrimStart('@'));
				RunBatch("SELECT * FROM " + proc + "(" + string.Join(", ", args) + ")", plain, values, t, true);
			}
			// The return status is always 0 and no output parameter values are sent back, unlike
			// SQL Server, which returns the procedure's RETURN value and its output parameters.
			t.ReturnStatus(0);
			t.Done(0xFE, 0, 0xE0, 0);
		}

		void DoTransaction(byte[] msg, TokenWriter t)
		{
			int request = BitConverter.ToUInt16(msg, HeadersLength(msg));
			try
			{
				switch (request)
				{
					case 5:
						new NpgsqlCommand("BEGIN", pg).ExecuteNonQuery();
						transactionID = DateTime.Now.Ticks;
						t.EnvChangeBytes(8, BitConverter.GetBytes(transactionID), new byte[0]);
						break;
					case 7: t.EnvChangeBytes(9, new byte[0], BitConverter.GetBytes(transactionID)); EndTransaction("COMMIT"); break;
					case 8: t.EnvChangeBytes(10, new byte[0], BitConverter.GetBytes(transactionID)); EndTransaction("ROLLBACK"); break;
				}
				t.Done(0xFD, 0, 0, 0);
			}
			catch (PostgresException ex)
			{
				Error(t, ex.MessageText, false);
			}
		}

		void EndTransaction(string command)
		{
			transactionID = 0;
			new NpgsqlCommand(command, pg).ExecuteNonQuery();
		}
		#endregion
	}

	/// <summary>
	/// Reads the parameters of an RPC request.
	/// </summary>
	class TdsReader
	{
		readonly byte[] b;
		int p;
		public TdsReader(byte[] bytes, int at) { b = bytes; p = at; }
		public bool End => p >= b.Length;
		public byte Byte() => b[p++];
		public int UShort() { p += 2; return BitConverter.ToUInt16(b, p - 2); }
		public int Int() { p += 4; return BitConverter.ToInt32(b, p - 4); }
		public string Unicode(int chars) { p += chars * 2; return Encoding.Unicode.GetString(b, p - chars * 2, chars * 2); }
		byte[] Bytes(int n) { p += n; var r = new byte[n]; Array.Copy(b, p - n, r, 0, n); return r; }

		/// <summary>
		/// TYPE_INFO and the value of one parameter, as a value that PostgreSQL reads from text.
		/// </summary>
		public object Value()
		{
			byte type = Byte();
			switch (type)
			{
				case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3D: case 0x3A:
					return Fixed(type, Bytes(FixedLength(type)));
				case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E:
				{
					Byte();
					int n = Byte();
					return n == 0 ? null : Fixed(type, Bytes(n));
				}
				case 0x6A: case 0x6C:
				{
					Byte(); Byte();
					int scale = Byte(), n = Byte();
					if (n == 0) return null;
					bool positive = Byte() == 1;
					var magnitude = new System.Numerics.BigInteger(Bytes(n - 1), isUnsigned: true);
					string digits = magnitude.ToString().PadLeft(scale + 1, '0');
					if (scale > 0) digits = digits.Insert(digits.Length - scale, ".");
					return (positive ? "" : "-") + digits;
				}
				case 0x2A:
				{
					int scale = Byte(), n = Byte();
					if (n == 0) return null;
					byte[] v = Bytes(n);
					long time = 0;
					for (int i = n - 4; i >= 0; i--) time = (time << 8) | v[i];
					int days = v[n - 3] | (v[n - 2] << 8) | (v[n - 1] << 16);
					return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale)).ToString("yyyy-MM-dd HH:mm:ss.fffffff");
				}
				case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
				{
					int max = UShort();
					if (type != 0xA5 && type != 0xAD) Bytes(5);
					byte[] data;
					if (max == 0xFFFF) data = Plp();
					else { int n = UShort(); data = n == 0xFFFF ? null : Bytes(n); }
					return Text(type, data);
				}
				case 0x63: case 0x23: case 0x22:
				{
					Int();
					if (type != 0x22) Bytes(5);
					int n = Int();
					return Text(type, n == -1 ? null : Bytes(n));
				}
				default:
					throw new InvalidDataException("TDS parameter type 0x" + type.ToString("X2"));
			}
		}

		byte[] Plp()
		{
			p += 8;
			if (BitConverter.ToUInt64(b, p - 8) == ulong.MaxValue) return null;
			var data = new MemoryStream();
			for (int n = Int(); n != 0; n = Int()) data.Write(Bytes(n), 0, n);
			return data.ToArray();
		}

		static object Text(byte type, byte[] data)
		{
			if (data == null) return null;
			if (type == 0xA5 || type == 0xAD || type == 0x22) return "\\x" + Convert.ToHexString(data);
			return type == 0xE7 || type == 0xEF || type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
		}

		static int FixedLength(byte type) => type switch { 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3B or 0x3A => 4, _ => 8 };

		static object Fixed(byte type, byte[] v)
		{
			var inv = CultureInfo.InvariantCulture;
			switch (type)
			{
				case 0x32: case 0x68: return v[0] != 0 ? "1" : "0";
				case 0x24: return new Guid(v).ToString();
				case 0x6D: case 0x3B: case 0x3E:
					return v.Length == 4 ? BitConverter.ToSingle(v, 0).ToString("R", inv) : BitConverter.ToDouble(v, 0).ToString("R", inv);
				case 0x6E: case 0x3C: case 0x7A:
					long money = v.Length == 4 ? BitConverter.ToInt32(v, 0) : ((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4);
					return (money / 10000m).ToString(inv);
				case 0x6F: case 0x3D: case 0x3A:
					DateTime d = v.Length == 4
						? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2))
						: new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) / 0.3));
					return d.ToString("yyyy-MM-dd HH:mm:ss.fff", inv);
				default:
					long n = v.Length == 1 ? v[0] : v.Length == 2 ? BitConverter.ToInt16(v, 0) : v.Length == 4 ? BitConverter.ToInt32(v, 0) : BitConverter.ToInt64(v, 0);
					return n.ToString(inv);
			}
		}
	}

	/// <summary>
	/// Builds the tokens of a reply.
	/// </summary>
	class TokenWriter
	{
		readonly MemoryStream s = new MemoryStream();

		public byte[] ToArray() => s.ToArray();
		public void Append(TokenWriter other) { byte[] b = other.ToArray(); s.Write(b, 0, b.Length); }
		void Write(byte[] b) => s.Write(b, 0, b.Length);
		void UShort(int v) => Write(BitConverter.GetBytes((ushort)v));

		public static void WriteBVarChar(Stream st, string text)
		{
			st.WriteByte((byte)text.Length);
			byte[] b = Encoding.Unicode.GetBytes(text);
			st.Write(b, 0, b.Length);
		}

		public void Token(byte token, byte[] data)
		{
			s.WriteByte(token);
			UShort(data.Length);
			Write(data);
		}

		public void EnvChange(byte type, string newValue, string oldValue)
		{
			var d = new MemoryStream();
			d.WriteByte(type);
			WriteBVarChar(d, newValue);
			WriteBVarChar(d, oldValue);
			Token(0xE3, d.ToArray());
		}

		public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
		{
			var d = new MemoryStream();
			d.WriteByte(type);
			d.WriteByte((byte)newValue.Length);
			d.Write(newValue, 0, newValue.Length);
			d.WriteByte((byte)oldValue.Length);
			d.Write(oldValue, 0, oldValue.Length);
			Token(0xE3, d.ToArray());
		}

		public void Done(byte token, ushort status, ushort curCmd, long count)
		{
			s.WriteByte(token);
			UShort(status);
			UShort(curCmd);
			Write(BitConverter.GetBytes(count));
		}

		public void ReturnStatus(int value)
		{
			s.WriteByte(0x79);
			Write(BitConverter.GetBytes(value));
		}

		public void Error(string message)
		{
			var d = new MemoryStream();
			d.Write(BitConverter.GetBytes(50000), 0, 4);
			d.WriteByte(1);
			d.WriteByte(16);
			byte[] text = Encoding.Unicode.GetBytes(message);
			d.Write(BitConverter.GetBytes((ushort)message.Length), 0, 2);
			d.Write(text, 0, text.Length);
			WriteBVarChar(d, "localhost");
			WriteBVarChar(d, "");
			d.Write(BitConverter.GetBytes(1), 0, 4);
			Token(0xAA, d.ToArray());
		}

		public void ColMetadata(NpgsqlDataReader reader, Type[] types)
		{
			s.WriteByte(0x81);
			UShort(types.Length);
			for (int i = 0; i < types.Length; i++)
			{
				Write(new byte[] { 0, 0, 0, 0, 1, 0 });
				Type t = types[i];
				// Columns are described by their .NET type rather than their database type.
				// Decimals and floats go out as 8-byte float, and short and bool both go out as
				// bit, so any non-zero smallint reads as 1. Every other type goes out as
				// nvarchar(max) text with a fixed collation. SQL Server describes each column with
				// its own type.
				if (t == typeof(int)) Write(new byte[] { 0x26, 4 });
				else if (t == typeof(long)) Write(new byte[] { 0x26, 8 });
				else if (t == typeof(short) || t == typeof(bool)) Write(new byte[] { 0x68, 1 });
				else if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) Write(new byte[] { 0x6D, 8 });
				else if (t == typeof(DateTime)) Write(new byte[] { 0x6F, 8 });
				else { Write(new byte[] { 0xE7, 0xFF, 0xFF }); Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); }
				WriteBVarChar(s, reader.GetName(i));
			}
		}

		public void Row(NpgsqlDataReader reader, Type[] types)
		{
			s.WriteByte(0xD1);
			for (int i = 0; i < types.Length; i++)
			{
				Type t = types[i];
				bool isNull = reader.IsDBNull(i);
				object v = isNull ? null : reader.GetValue(i);
				if (t == typeof(int)) Nullable(isNull, () => BitConverter.GetBytes((int)v));
				else if (t == typeof(long)) Nullable(isNull, () => BitConverter.GetBytes((long)v));
				else if (t == typeof(short) || t == typeof(bool)) Nullable(isNull, () => new byte[] { (byte)(Convert.ToInt32(v) != 0 ? 1 : 0) });
				else if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) Nullable(isNull, () => BitConverter.GetBytes(Convert.ToDouble(v)));
				else if (t == typeof(DateTime)) Nullable(isNull, () => DateTimeBytes((DateTime)v));
				else if (isNull) Write(BitConverter.GetBytes(ulong.MaxValue));
				else
				{
					string text = v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString();
					byte[] b = Encoding.Unicode.GetBytes(text);
					Write(BitConverter.GetBytes((ulong)b.Length));
					if (b.Length > 0) { Write(BitConverter.GetBytes(b.Length)); Write(b); }
					Write(BitConverter.GetBytes(0));
				}
			}
		}

		void Nullable(bool isNull, Func<byte[]> value)
		{
			if (isNull) { s.WriteByte(0); return; }
			byte[] b = value();
			s.WriteByte((byte)b.Length);
			Write(b);
		}

		static byte[] DateTimeBytes(DateTime d)
		{
			var epoch = new DateTime(1900, 1, 1);
			int days = (int)Math.Floor((d - epoch).TotalDays);
			long ticks = (long)Math.Round((d - epoch.AddDays(days)).TotalMilliseconds * 0.3);
			if (ticks >= 25920000) { days++; ticks = 0; }
			byte[] r = new byte[8];
			BitConverter.GetBytes(days).CopyTo(r, 0);
			BitConverter.GetBytes((uint)ticks).CopyTo(r, 4);
			return r;
		}
	}
}

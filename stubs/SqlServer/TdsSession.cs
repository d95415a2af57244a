// Stand-in for Microsoft SQL Server: one client connection. Reads TDS messages (pre-login, login,
// SQL batch, RPC, transaction manager requests, attention) and answers them with token streams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
	public class TdsSession
	{
		private const byte PacketSqlBatch = 0x01, PacketRpc = 0x03, PacketReply = 0x04, PacketAttention = 0x06,
			PacketTransaction = 0x0E, PacketLogin7 = 0x10, PacketPreLogin = 0x12;

		private readonly TcpClient client;
		private readonly Stream stream;
		private readonly Databases databases;
		public readonly int Spid;
		private int packetSize = 4096;
		private Engine engine;
		private string loginDatabase = "master";

		public TdsSession(TcpClient client, Databases databases, int spid)
		{
			this.client = client;
			this.stream = client.GetStream();
			this.databases = databases;
			this.Spid = spid;
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					byte status;
					byte type;
					byte[] message = ReadMessage(out type, out status);
					if (message == null)
						break;
					var writer = new TdsWriter(this);
					if ((status & 0x18) != 0 && engine != null)
					{
						// RESETCONNECTION: a pooled connection starts again as it logged in.
						engine.Reset(loginDatabase);
						writer.EnvChange(18, "", "");
					}
					switch (type)
					{
						case PacketPreLogin:
							PreLogin(writer);
							break;
						case PacketLogin7:
							Login(message, writer);
							break;
						case PacketSqlBatch:
							Batch(message, writer);
							break;
						case PacketRpc:
							Rpc(message, writer);
							break;
						case PacketTransaction:
							TransactionRequest(message, writer);
							break;
						case PacketAttention:
							writer.Done(0x20, 0, 0, TdsWriter.DoneToken);
							break;
						default:
							writer.Error(0, 20, 1, "Unsupported TDS packet type " + type + ".");
							writer.Done(0x02, 0, 0, TdsWriter.DoneToken);
							break;
					}
					writer.Flush(true);
				}
			}
			catch (IOException)
			{
			}
			catch (SocketException)
			{
			}
			catch (Exception e)
			{
				Console.WriteLine("session " + Spid + ": " + e);
			}
			finally
			{
				if (engine != null)
					engine.Dispose();
				client.Close();
			}
		}

		private byte[] ReadMessage(out byte type, out byte status)
		{
			var body = new MemoryStream();
			type = 0;
			status = 0;
			byte[] header = new byte[8];
			while (true)
			{
				if (!ReadFully(header, 8))
					return null;
				type = header[0];
				status |= header[1];
				int length = (header[2] << 8) | header[3];
				byte[] data = new byte[length - 8];
				if (!ReadFully(data, data.Length))
					return null;
				body.Write(data, 0, data.Length);
				if ((header[1] & 0x01) != 0)
					return body.ToArray();
			}
		}

		private bool ReadFully(byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}

		internal void SendPacket(byte[] data, int offset, int count, bool last)
		{
			byte[] packet = new byte[count + 8];
			packet[0] = PacketReply;
			packet[1] = (byte)(last ? 1 : 0);
			packet[2] = (byte)((count + 8) >> 8);
			packet[3] = (byte)(count + 8);
			packet[4] = (byte)(Spid >> 8);
			packet[5] = (byte)Spid;
			packet[6] = 1;
			Buffer.BlockCopy(data, offset, packet, 8, count);
			stream.Write(packet, 0, packet.Length);
		}

		internal int PacketDataSize => packetSize - 8;

		private void PreLogin(TdsWriter writer)
		{
			// VERSION 11.0.2100, ENCRYPTION not supported, INSTOPT ok, THREADID, MARS off.
			byte[][] options =
			{
				new byte[] { 11, 0, 0x08, 0x34, 0, 0 },
				new byte[] { 2 },
				new byte[] { 0 },
				new byte[0],
				new byte[] { 0 },
			};
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				writer.Byte((byte)i);
				writer.Byte((byte)(offset >> 8));
				writer.Byte((byte)offset);
				writer.Byte((byte)(options[i].Length >> 8));
				writer.Byte((byte)options[i].Length);
				offset += options[i].Length;
			}
			writer.Byte(0xFF);
			foreach (byte[] option in options)
				writer.Bytes(option);
		}

		private static string LoginString(byte[] message, int at)
		{
			int offset = BitConverter.ToUInt16(message, at);
			int length = BitConverter.ToUInt16(message, at + 2);
			return Encoding.Unicode.GetString(message, offset, length * 2);
		}

		private void Login(byte[] message, TdsWriter writer)
		{
			int requested = BitConverter.ToInt32(message, 8);
			if (requested >= 512 && requested <= 32767)
				packetSize = requested;
			string user = LoginString(message, 40);
			string database = LoginString(message, 68);
			if (database.Length == 0)
				database = "master";
			if (!databases.Exists(database))
			{
				writer.Error(4060, 11, 1, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
				writer.Error(18456, 14, 1, "Login failed for user '" + user + "'.");
				writer.Done(0x02, 0, 0, TdsWriter.DoneToken);
				return;
			}
			loginDatabase = databases.CanonicalName(database);
			engine = new Engine(databases, this, loginDatabase);
			writer.EnvChange(1, loginDatabase, "master");
			writer.Info(5701, 0, 2, "Changed database context to '" + loginDatabase + "'.");
			writer.EnvChange(2, "us_english", "");
			writer.Info(5703, 0, 1, "Changed language setting to us_english.");
			writer.EnvChangeBytes(7, TdsWriter.Collation, new byte[0]);
			// LOGINACK: SQL interface, TDS 7.4, server 11.0.2100
			byte[] name = Encoding.Unicode.GetBytes("Microsoft SQL Server");
			writer.Byte(0xAD);
			writer.UShort(1 + 4 + 1 + name.Length + 4);
			writer.Byte(1);
			writer.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
			writer.Byte((byte)(name.Length / 2));
			writer.Bytes(name);
			writer.Bytes(new byte[] { 11, 0, 0x08, 0x34 });
			writer.EnvChange(4, packetSize.ToString(), "4096");
			writer.Done(0, 0, 0, TdsWriter.DoneToken);
		}

		/// <summary>Skips ALL_HEADERS (TDS 7.2+) and returns the offset after them.</summary>
		private static int SkipHeaders(byte[] message)
		{
			if (message.Length < 4)
				return 0;
			int total = BitConverter.ToInt32(message, 0);
			return total >= 4 && total <= message.Length ? total : 0;
		}

		private void Batch(byte[] message, TdsWriter writer)
		{
			if (engine == null)
				return;
			int start = SkipHeaders(message);
			string text = Encoding.Unicode.GetString(message, start, message.Length - start);
			engine.ExecuteBatch(text, writer);
		}

		private void Rpc(byte[] message, TdsWriter writer)
		{
			if (engine == null)
				return;
			var reader = new RpcReader(message, SkipHeaders(message));
			bool first = true;
			while (!reader.AtEnd)
			{
				if (!first)
				{
					// batch separator between RPCs: 0x80 (7.2+) or 0xFF
					if (reader.Peek() == 0x80 || reader.Peek() == 0xFF)
						reader.Skip(1);
				}
				first = false;
				string procedure = reader.ProcedureName();
				reader.Skip(2); // option flags
				var parameters = new List<RpcParameter>();
				try
				{
					while (!reader.AtEnd && reader.Peek() != 0x80 && reader.Peek() != 0xFF)
						parameters.Add(reader.Parameter());
				}
				catch (NotSupportedException e)
				{
					writer.Error(8016, 16, 1, "The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. " + e.Message);
					writer.Done(0x02, 0, 0, TdsWriter.DoneProcToken);
					return;
				}
				engine.ExecuteRpc(procedure, parameters, writer);
			}
		}

		private void TransactionRequest(byte[] message, TdsWriter writer)
		{
			if (engine == null)
				return;
			int at = SkipHeaders(message);
			int request = BitConverter.ToUInt16(message, at);
			switch (request)
			{
				case 5:
					engine.BeginTransaction(writer);
					break;
				case 7:
					engine.CommitTransaction(writer);
					break;
				case 8:
					engine.RollbackTransaction(writer);
					break;
				case 9:
					break;
				default:
					writer.Error(8509, 16, 1, "Distributed transactions are not supported by this server.");
					writer.Done(0x02, 0, 0, TdsWriter.DoneToken);
					return;
			}
			writer.Done(0, 0, 0, TdsWriter.DoneToken);
		}
	}
}

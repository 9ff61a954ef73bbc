/*
 * Builds and parses one frame. A frame is 0xAA, a command byte, a length byte equal to the whole
 * frame size, the payload, then a checksum that makes all bytes sum to zero modulo 256. Outgoing
 * messages work out Length and Checksum from the payload each time they are read. Incoming
 * messages keep the values parsed from the received bytes. ToByteArray lays out the outgoing
 * frame.
 */
using System;

namespace VELDANIA.Terminal.Communicator
{
	public class Message
	{
		/// <summary>
		/// Keeps the frame at 136 bytes at most, so the total size fits in the length byte.
		/// </summary>
		public static readonly int MaxPayloadLength = 132;

		public MessageDirection Direction
		{
			get;
			private set;
		}
		public MessageCommand Command
		{
			get;
			private set;
		}

		public byte[] Payload
		{
			get;			
			private set;
		}

		private byte _Checksum;
		public byte Checksum
		{
			get
			{
				if (this.Direction == MessageDirection.Incoming)
					return this._Checksum;
				byte ivRetVal = 0x00;
				// Example with command 0x01 and no payload: 0xAA + 0x01 + 0x04 = 0xAF, so the
				// checksum is 0x100 - 0xAF = 0x51, and 0xAF + 0x51 wraps to zero.
				ivRetVal += 0xAA;
				ivRetVal += (byte)this.Command;
				ivRetVal += this.Length;
				for (int i = 0; i < this.Payload.Length; i++)
					ivRetVal += this.Payload[i];
				// If the sum is already 0, the 0x100 result casts back to 0.
				return (byte)(0x100 - ivRetVal);
			}
			private set
			{
				this._Checksum = value;
			}
		}
		

		private byte _Length;
		public byte Length
		{
			get
			{
				if (this.Direction == MessageDirection.Incoming)
					return this._Length;
				return (byte)(4 + this.Payload.Length);
			}
			private set
			{
				this._Length = value;
			}
		}		

		#region Ctors
		public Message(MessageCommand cmd)
		{
			this._Init(MessageDirection.Outgoing, cmd, new byte[] { } );
		}
		public Message(MessageCommand cmd, byte[] payload)
		{
			this._Init(MessageDirection.Outgoing, cmd, payload);
		}
		public Message(byte[] msg)
		{
			this._Parse(msg);
		}
		#endregion

		
		#region Private Methods

		/// <summary>
		/// Framing (start byte, length byte equal to the array size) is checked before the checksum.
		/// </summary>
		private void _Parse(byte[] msg)
		{
			if (!this._IsMessageOk(msg) || !this._IsChecksumOk(msg))
				throw new DataMisalignedException("checksum");

            this.Direction = MessageDirection.Incoming;
			this.Command = (MessageCommand)msg[1];
			this.Length = msg[2];
			
			// Payload is taken from the length byte, not from the array size; a length of 4
			// gives an empty payload.
			if (this.Length > 4)
			{				
				// Because the length byte equals the array size, this copies every byte between
				// the header and the trailing checksum.
				this.Payload = new byte[this.Length - 4];
				Buffer.BlockCopy(msg, 3, this.Payload, 0, this.Length - 4);
			}
			else
				this.Payload = new byte[0];

			this.Checksum = msg[msg.Length - 1];
		}

		private void _Init(MessageDirection direction, MessageCommand cmd, byte[] payload)
		{
			// Anything larger than the maximum is rejected before any field is set.
			if (payload.Length > Message.MaxPayloadLength)
				throw new ArgumentException("Payload is too large");
			this.Direction = direction;
			this.Command = cmd;
			this.Payload = payload;
			this.Length = (byte)(4 + payload.Length);			
		}

		private bool _IsMessageOk(byte[] msg)
		{
			// Checked first so that msg[2] below is never out of range.
			if (msg.Length < 4)
				return false;

			if (msg[0] != 0xAA)
				return false;

			if (msg.Length != msg[2])
				return false;

			return true;
		}

		private bool _IsChecksumOk(byte[] msg)
		{
			byte sum = 0;
			foreach (byte b in msg)
				sum += b;
			// Byte addition wraps, so a valid frame including its checksum totals zero.
			return sum == 0;
		}

		#endregion
		public virtual byte[] ToByteArray()
		{
			byte[] ivRetVal = new byte[this.Length];
			ivRetVal[0x00] = 0xAA;
			ivRetVal[0x01] = (byte)this.Command;
			ivRetVal[0x02] = this.Length;
			if (Payload.Length > 0)
				Buffer.BlockCopy(this.Payload, 0x00, ivRetVal, 0x03, Payload.Length);
			ivRetVal[0x03 + Payload.Length] = Checksum;
			return ivRetVal;
		}
	}
}

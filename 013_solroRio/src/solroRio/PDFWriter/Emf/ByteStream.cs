/*
 * Exposes the four bytes of one int, in BitConverter's machine byte order, through the EmfReader
 * reading interface, so a packed value can be taken apart byte by byte. The position names the
 * last byte read and starts at -1, so each ReadByte first advances it and then returns that byte.
 */
using System;

namespace solroRio.PDFWriter.Emf {
    internal class ByteStream : EmfReader {
        private byte[] buffer;
        private int length;
        private int position;
        internal ByteStream(int value) {
            this.buffer = BitConverter.GetBytes(value);
            this.length = this.buffer.Length;
            this.position = -1;
        }

        internal override unsafe void Load(byte* data, int size) {
        }

        internal override int GetPosition() {
            return this.position;
        }

        internal override void SetPosition(int value) {
            this.position = value;
        }

        internal override int GetLength() {
            return this.length;
        }

        internal override byte[] ReadRemainingBytes() {
            int remaining;
            // With nothing read yet, 4 - (-1) - 1 gives all 4 bytes; after two reads, 2 remain.
            remaining = this.length - this.position - 1;
            if (remaining < 1) {
                return null;
            }
            byte[] result;
            result = new byte[remaining];
            int index;
            index = 0;
            while ((uint) index < (uint) remaining) {
                result[index] = (byte) this.ReadByte();
                index++;
            }
            return result;
        }

        internal override int ReadByte() {
            // Past the last byte this returns -1 and leaves the position where it is; callers that
            // cast the result to byte get 255.
            if (this.position + 1 < this.length) {
                this.position++;
                return this.buffer[this.position];
            }
            return -1;
        }

        internal override byte[] ReadBytes(int count) {
            byte[] result;
            result = new byte[count];
            int index;
            index = 0;
            while (index < count) {
                result[index] = (byte) this.ReadByte();
                index++;
            }
            return result;
        }

        internal override void ReadBytesInto(byte[] target, int offset, int count) {
            // Copies nothing when the target is null or when the range would run past the target's
            // end.
            if (target == null || offset + count > target.Length) {
                return;
            }
            int index;
            index = offset;
            while (index < offset + count) {
                target[index] = (byte) this.ReadByte();
                index++;
            }
        }

        /// <summary>
        /// Moves the position without a bounds check; a position beyond the end makes later reads
        /// return -1.
        /// </summary>
        internal override void Skip(int count) {
            this.position += count;
        }
    }
}

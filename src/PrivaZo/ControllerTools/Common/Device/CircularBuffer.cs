using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Single-producer byte ring. head is the write index, tail is the read index, and head equal
    /// to tail means empty.
    /// </summary>
    public class CircularBuffer
    {
        private byte[] buffer;
        private ushort head;
        private ushort tail;

        /// <summary>
        /// Gets the current total capacity of the circular buffer.
        /// </summary>
        public ushort Capacity
        {
            get
            {
                // One slot is held back so that a full buffer never makes head equal tail.
                return (ushort)(this.buffer.Length - 1);
            }
        }

        /// <summary>
        /// Gets the current number of available bytes in the circular buffer.
        /// </summary>
        public ushort Available
        {
            get
            {
                if (head >= tail)
                {
                    // Free space excludes the reserved slot. For example, with capacity 10
                    // (11-byte array), head 4 and tail 0, 10 - 4 + 0 - 1 = 5 bytes are free.
                    return (ushort)((Capacity - head) + tail - 1);
                }
                return (ushort)((tail - head) - 1);
            }
        }

        /// <summary>
        /// Gets the current number of bytes in the circular buffer.
        /// </summary>
        public ushort Count
        {
            get
            {
                if (head >= tail)
                {
                    // For example, head 7 and tail 3 hold 4 bytes.
                    return (ushort)(head - tail);
                }
                // For example, with capacity 10, tail 8 and head 2, (10 - 8) + 2 = 4 bytes are
                // held.
                return (ushort)((Capacity - tail) + head);
            }
        }

        /// <summary>
        /// Initialize a circular buffer with a maximum capacity up to 65535
        /// </summary>
        /// <param name="capacity"></param>
        public CircularBuffer(ushort capacity)
        {
            // A capacity of 65535 overflows the ushort arithmetic used elsewhere, so Capacity
            // would not match the array length.
            this.buffer = new byte[capacity + 1];      // We throw away the first byte so the head == tail is interpreted as an empty setting
            this.Reset();
        }

        public void Reset()
        {
            this.head = 0;
            this.tail = 0;
        }

        /// <summary>
        /// Adds the entire length of data to the queue.
        /// </summary>
        /// <param name="data"></param>
        public void AddRange(byte[] data)
        {
            // Check the range
            if (data.Length > ushort.MaxValue)
            {
                throw new InsufficientMemoryException("The length of data is too large to fit in the queue.");
            }

            // Forward
            try
            {
                this.AddRange(data, (ushort)data.Length);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds up to the specified number of bytes to the queue.
        /// </summary>
        /// <param name="data"></param>
        public void AddRange(byte[] data, ushort count)
        {
            // Throw a memory exception if the count exceeds the available data in the internal buffer
            if (count > this.Available)
            {
                throw new InsufficientMemoryException("Not enough room in the buffer for the new data.");
            }
            else if (count > data.Length)
            {
                throw new ArgumentException("The count is greater than the number of bytes in the buffer.");
            }
            else if (count == 0)
            {
                // Nothing to do
                return;
            }

            // Figure the total amount of room
            var room = this.Capacity - this.head;

            // Check if AddRange will wrap around the queue
            if (count <= room)
            {
                // Our head pointer plus the count is less than the total amount of room left between the head and the end of the buffer
                Array.Copy(data, 0, this.buffer, this.head, count);

                // Advance and check the head
                AdvanceCounter(ref this.head, count);
            }
            else
            {
                // If not, break the add into two operations
                var first = count - room;

                // Add items up to the end
                Array.Copy(data, 0, this.buffer, this.head, room);

                // Wrap back to the front
                Array.Copy(data, room, this.buffer, 0, first);

                // Adjust the head pointer
                this.head = (ushort)first;
            }
        }

        /// <summary>
        /// Returns the first byte in the queue without advancing the queue pointers
        /// </summary>
        public byte Peek()
        {
            if (this.Count == 0)
            {
                throw new InsufficientMemoryException("No bytes available in the queue.");
            }
            // tail is the oldest byte.
            return this.buffer[this.tail];
        }

        /// <summary>
        /// Copies count bytes without removing them; throws if fewer are held.
        /// </summary>
        public byte[] Peek(ushort count)
        {
            // Forward
            try
            {
                return this.InternalPeek(count);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies count bytes and removes them from the queue.
        /// </summary>
        public byte[] Get(ushort count)
        {
            // Forward
            try
            {
                return this.InternalPeek(count, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Remove()
        {
            // Forward
            try
            {
                this.InternalPeek(1, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Remove(ushort count)
        {
            // Forward
            try
            {
                this.InternalPeek(count, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shared copy routine. With advanceQueue true it also consumes the bytes by moving tail.
        /// </summary>
        private byte[] InternalPeek(ushort count, bool advanceQueue = false)
        {
            // Check for memory
            if (this.Count < count)
            {
                throw new InsufficientMemoryException("Not enough bytes available in the queue.");
            }

            // Build our response array
            var response = new byte[count];

            // Figure the amount of data to the end of the queue
            var room = this.Capacity - this.tail;

            // Check if the data will wrap around
            if (count <= room)
            {
                Array.Copy(this.buffer, this.tail, response, 0, count);
                
                // Advance the tail if instructed
                if (advanceQueue)
                {
                    AdvanceCounter(ref this.tail, count);
                }
            }
            else
            {
                // Break the peek up
                var first = room;
                var second = count - first;

                // Copy the first set
                Array.Copy(this.buffer, this.tail, response, 0, first);

                // Wrap to the front and copy the second
                Array.Copy(this.buffer, 0, response, first, second);

                // Advance the tail if instructed
                if (advanceQueue)
                {
                    // Since the bytes are removed from the front, we don't need to calculate a new position
                    this.tail = (ushort)second;
                }
            }
            return response;
        }

        /// <summary>
        /// Advances an index and sends it back to 0 when it reaches Capacity; an index only ever
        /// reaches Capacity exactly, never goes past it.
        /// </summary>
        private void AdvanceCounter(ref ushort counter, ushort count)
        {
            // Increment the head
            counter += count;
            
            // Wrap if we need to
            if (counter >= this.Capacity)
            {
                counter = 0;
            }
        }
    }
}

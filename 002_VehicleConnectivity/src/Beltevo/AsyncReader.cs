/*
 * Reads characters from a stream on a background task, splits them into strings that each end at
 * one of the end characters, and queues those strings in a shared list. StartReader sets status to
 * Running and launches AsyncRead, which loops while status stays Running. StopReader changes the
 * status, and the loop exits once its current read returns. When the loop ends, ReaderStopped runs
 * as a continuation and raises OnReadingStopped. Callers drain the list with GetFirst, GetLast,
 * GetAt or PeekAt, and both sides touch the list only inside lock(buffer), except BufferSize.
 */
using System;
using System.Text;
using System.IO;
using VehicleConnectivity.Defines;
using System.Collections.Generic;

namespace VehicleConnectivity.Beltevo
{
    public class AsyncReader
    {
        /// <summary>
        /// Completed lines in arrival order, each still ending with its end character. The read
        /// loop writes them and callers take them, so access is guarded by locking on the list
        /// itself.
        /// </summary>
        protected List<string> buffer;
        protected delegate void DelAsyncReader(StreamReader sr);
        protected DelAsyncReader readerDelegate;

        protected IAsyncResult readerDelResult;
        protected StreamReader reader;
        /// <summary>
        /// Any one of these characters closes a line; both constructors default it to a carriage
        /// return.
        /// </summary>
        protected char[] endCharacters;

        public ReaderStatus status;

        public delegate void StoppedEventHandler();
        public event StoppedEventHandler OnReadingStopped;

        public int BufferSize
        {
            get
            {
                return buffer.Count;
            }
        }

        public Stream Stream
        {
            get
            {
                return reader.BaseStream;
            }
            set
            {
                // The reader is not replaced while the loop runs, because the loop keeps reading
                // from the StreamReader it was handed at start.
                if (status != ReaderStatus.Running)
                    reader = new StreamReader(value);
            }
        }

        public AsyncReader()
        {
            buffer = new List<string>();
            endCharacters = new char[] { '\r' };
        }

        public AsyncReader(Stream inStream, char[] endChars = null)
        {
            buffer = new List<string>();

            reader = new StreamReader(inStream);
            endCharacters = endChars ?? new char[] { '\r' };
            status = ReaderStatus.Ready;
        }

        public virtual int StartReader()
        {
            // Failures come back as error codes rather than exceptions: busy if already running,
            // failed if no stream was ever given.
            if (status == ReaderStatus.Running)
                return Error.ERR_DEVICE_IN_USE.Code;
            if (reader == null)
                return Error.ERR_FAILED.Code;

            try
            {
                // The delegate is created on the first start and reused on every later start.
                if (readerDelegate == null)
                {
                    readerDelegate = new DelAsyncReader(AsyncRead);
                }
                // Status is set before the loop starts, so the background loop sees Running.
                status = ReaderStatus.Running;
                // ReaderStopped runs as the completion callback once AsyncRead returns, setting
                // status to Stopped (or keeping Error) and raising OnReadingStopped.
                readerDelResult = System.Threading.Tasks.Task.Run(() => readerDelegate(reader)).ContinueWith(ReaderStopped);
            }
            catch (Exception )
            {
                status = ReaderStatus.Error;
                return Error.ERR_FAILED.Code;
            }

            return Error.SUCCESS.Code;
        }

        public void StopReader()
        {
            // Only a running reader is marked stopped, so an Error status is kept. The loop checks
            // status between characters, so a Read blocked on an idle stream delays the stop.
            if (status == ReaderStatus.Running)
                status = ReaderStatus.Stopped;
        }

        virtual protected void AsyncRead(StreamReader sReader)
        {
            StringBuilder str = new StringBuilder();

            while (status == ReaderStatus.Running && sReader != null && sReader.BaseStream != null)
            {
                int cInByte = 0;
                try
                {
                    // Read returns -1 at end of stream, which ends the loop.
                    cInByte = sReader.Read();
                    if (cInByte < 0)
                        break;
                    str.Append((char)cInByte);
                }
                catch (Exception )
                {
                    // A failed read ends the loop and leaves the error in status.
                    status = ReaderStatus.Error;
                    break;
                }

                // After each character the pending text is scanned for an end character, and it is
                // cleared at each match, so a match is always its last character. Example: reading
                // O, K, then a carriage return stores "OK" followed by that carriage return. Text
                // after the last end character is not stored when the loop ends.
                if (str.ToString().IndexOfAny(endCharacters) > -1)
                {
                    lock (buffer)
                        buffer.Add(str.ToString());
                    str.Clear();
                }
            }
            return;
        }

        protected void ReaderStopped(IAsyncResult ar)
        {
            if (status != ReaderStatus.Error)
                status = ReaderStatus.Stopped;
            if (OnReadingStopped != null)
            {
                OnReadingStopped();
            }
        }

        public void ClearBuffer()
        {
            lock (buffer)
                buffer.Clear();
        }

        public string GetFirst()
        {
            // Removes and returns the oldest line, or returns null when the list is empty.
            lock (buffer)
            if (buffer.Count > 0)
            {
                string tmp = buffer[0];
                buffer.RemoveAt(0);
                return tmp;
            }
            else
                return null;
        }

        public string GetLast()
        {
            // Removes and returns the newest line, or returns null when the list is empty.
            lock (buffer)
            if (buffer.Count > 0)
            {
                string tmp = buffer[buffer.Count - 1];
                buffer.RemoveAt(buffer.Count - 1);
                return tmp;
            }
            else
                return null;
        }

        public string GetAt(int index)
        {
            lock (buffer)
            if (buffer.Count > index)
            {
                string tmp = buffer[index];
                buffer.RemoveAt(index);
                return tmp;
            }
            else
                return null;
        }

        public string PeekAt(int index)
        {
            // Works like GetAt but leaves the line in the list.
            lock (buffer)
            if (buffer.Count > index)
            {
                return buffer[index];
            }
            else
                return null;
        }
    }
}

using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using VehicleConnectivity.Defines;
using System.Collections.Concurrent;
using System.Text;
using VehicleConnectivity.Beltevo;

namespace VehicleConnectivity.BelroVio
{
  /// <summary>
  /// Writes commands to OutputStream and reads EOL-terminated replies from InputStream on a
  /// background task. Plain replies go to ReceivedMsgsBuffer; sensor updates go to OnSensorUpdate.
  /// </summary>
  public class ScanToolClient
  {

    public Stream InputStream { get; set; }
    public Stream OutputStream { get; set; }

    public bool CancelAction { get; set; }
    public string EOL { get; protected set; }

    protected BlockingCollection<string> ReceivedMsgsBuffer = null;
    protected Task readMsgsTask = null;
    protected CancellationTokenSource readMsgsCTS = null;
    protected object transmitLock = null;
    protected bool bFlushBuffer = false;

    /// <summary>
    /// Starts as a no-op delegate so it can be raised without a null check; it is invoked on the
    /// reader task's thread.
    /// </summary>
    public EventHandler<string> OnSensorUpdate = (sender, update) =>  { };

    public ScanToolClient(Stream inputStream, Stream outputStream, BlockingCollection<string> _receivedMsgsBuffer)
    {
      InputStream = inputStream;
      OutputStream = outputStream;

      EOL = "\r\n";
      ReceivedMsgsBuffer = _receivedMsgsBuffer;
      transmitLock = new object();
      readMsgsTask = null;
      readMsgsCTS = null;
      bFlushBuffer = false;
      // Reading starts as soon as the client is constructed, so InputStream must be readable by
      // this point.
      StartReadMessages();
    }

    public int WriteMessage(string txMsg)
    {
      int result = Error.ERR_FAILED.Code;

      BinaryWriter writeBinary = null;
      try
      {
        // The last argument, true, leaves OutputStream open when the writer is disposed, so later
        // writes still work.
        writeBinary = new BinaryWriter(OutputStream, System.Text.Encoding.UTF8, true);
        using (writeBinary)
        {
          // Serializes writes so messages from different threads do not interleave on the stream.
          lock (transmitLock)
          {
            writeBinary.Write(txMsg.ToCharArray());
          }
        }
        result = Error.SUCCESS.Code;
      }
      catch (System.ArgumentException)
      {
        // thrown by ctor if OutputStream is NULL or by Write() is the count of the array is -1
        result = Error.ERR_INVALID_PARAMETERS.Code;
      }
      catch (System.IO.IOException)
      {
        // thrown by Write() if an IO Error occurred, such as the specified file cannot be found.
        result = Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
      }
      catch (System.ObjectDisposedException)
      {
        // thrown by Write() if the stream is closed.
        result = Error.ERR_DEVICE_NOT_CONNECTED.Code;
        writeBinary = null;
      }
      catch (Exception)
      {
        // other possible exceptions include NotSupportedException, None of the supported encodings were available.
        result = Error.ERR_DEVICE_NOT_CONNECTED.Code;
      }

      return result;
    }

    protected int StartReadMessages()
    {
      int result = Defines.Error.ERR_FAILED.Code;

      if (readMsgsTask == null)
      {
        readMsgsCTS = new CancellationTokenSource();
        // The token is passed both as the state object for ReadMessages and as the task's
        // cancellation token. Unwrap makes readMsgsTask finish when reading ends.
        readMsgsTask = Task.Factory.StartNew(ReadMessages, readMsgsCTS.Token, readMsgsCTS.Token).Unwrap();
        result = Error.SUCCESS.Code;
      }
      else
      {
        return Error.ERR_DEVICE_IN_USE.Code;
      }

      return result;
    }

    protected async Task ReadMessages(object readMsgsCancelToken)
    {
      bool reading = true;
      // Bytes are decoded as UTF-8; a character split across two reads is joined by the decoder.
      var decoder = Encoding.UTF8.GetDecoder();
      var readBytes = new byte[16384];
      var readChars = new char[readBytes.Length];
      var sbBuffer = new StringBuilder();
      var RECEIVED_MSG_SEPARATORS = new string[] { EOL };
      int readBytesCount = 0;
      string msgReceived = null;

      try
      {
        while (reading)
        {
          var cancelToken = (CancellationToken)readMsgsCancelToken;
          // Was cancellation already requested?
          if (cancelToken.IsCancellationRequested)
          {
            // Stop reading if task has been cancelled
            break;
          }

          readBytesCount = await InputStream.ReadAsync(readBytes, 0, readBytes.Length, cancelToken).ConfigureAwait(false);

          if (readBytesCount > 0)
          {
            sbBuffer.Append(readChars, 0, decoder.GetChars(readBytes, 0, readBytesCount, readChars, 0));

            msgReceived = sbBuffer.ToString();

            // Every message up to the last EOL is handed on; the text after it waits in the
            // buffer for the rest of its message.
            if (msgReceived.Contains(EOL))
            {
              var strMsgArray = msgReceived.Split(RECEIVED_MSG_SEPARATORS, System.StringSplitOptions.None);
              for (int m = 0; m < strMsgArray.Length - 1; m++)
              {
                if (strMsgArray[m].Contains(AE_Defines.Commands.UPDATE_SENSOR))
                {
                  if (OnSensorUpdate != null)
                  {
                    OnSensorUpdate(this, strMsgArray[m]);
                  }
                }
                else if (!string.IsNullOrWhiteSpace(strMsgArray[m]))
                {
                  ReceivedMsgsBuffer.Add(strMsgArray[m]);
                }
              }

              sbBuffer = new StringBuilder(strMsgArray[strMsgArray.Length - 1]);
            }
          }
          else
          {
            // A zero-length read returns at once; this 20 ms wait keeps the loop from spinning.
            Task.Delay(20).Wait();
          }
        }
      }
      catch (System.NotSupportedException)
      {
      }
      catch (System.ObjectDisposedException)
      {
      }
      catch (System.ArgumentException)
      {
      }
      catch (System.IO.IOException)
      {
      }
      catch (Exception)
      {
      }
      finally
      {
        reading = false;
        // A reader that dies without being stopped ends the buffer, so a waiting reply read
        // fails at once instead of waiting out its timeout.
        if (!((CancellationToken)readMsgsCancelToken).IsCancellationRequested)
          ReceivedMsgsBuffer.CompleteAdding();
      }
    }

    protected int TransmitBytes(byte[] txBytes)
    {
      int result = Error.ERR_FAILED.Code;

      // Even after this check the write is still attempted, and its outcome overwrites this
      // result.
      if (!OutputStream.CanWrite)
      {
        result = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
      }

      try
      {
        OutputStream.Write(txBytes, 0, txBytes.Length);
        OutputStream.Flush();
        result = Error.SUCCESS.Code;
      }
      catch (Exception e)
      {
        if (e is System.ObjectDisposedException)
        {
          result = Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
        }
        else if (e is System.InvalidOperationException)
        {
          result = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
        }
        else
        {
          result = Error.ERR_INVALID_PARAMETERS.Code;  
        }
      }

      return result;
    }

    public int ExecuteDiagService(IService service)
    {
      var result = Error.ERR_FAILED.Code;

      return result;
    }

    // throw away any bytes that are currently in the receive buffer.
    protected int clearRxBuffer()
    {
      int result = Defines.Error.SUCCESS.Code;
      try
      {
        if (InputStream != null)
        {
          InputStream.Flush();
        }
      }
      catch (Exception)
      {
        result = Defines.Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
      }
      // Holds transmitLock so no write can happen while the replies that arrive within 250 ms
      // are thrown away.
      if (result == Defines.Error.SUCCESS.Code)
      {
        lock (transmitLock)
        {
          bFlushBuffer = true;
          Task.Delay(250).Wait();
          while (ReceivedMsgsBuffer.TryTake(out _))
          {
          }
          bFlushBuffer = false;
        }
      }

      return result;
    }

    // throw away any bytes that are currently in the transmit buffer.
    protected int clearTxBuffer()
    {
      // Flush the device transmit buffer.
      //
      int result = Defines.Error.SUCCESS.Code;
      try
      {
        if (OutputStream != null)
        {
          OutputStream.Flush();
        }
      }
      catch (Exception)
      {
        result = Defines.Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
      }

      return result;
    }

    /// <summary>
    /// Blocks until readMsgsTask completes, then clears it so StartReadMessages can start a new
    /// reader.
    /// </summary>
    public void StopReadMessages()
    {
      if (readMsgsTask != null)
      {
        readMsgsCTS.Cancel();
        readMsgsTask.Wait();
        readMsgsTask = null;
      }
    }

    protected int TransmitCommand(string command)
    {
      // Sent as UTF-8 with no EOL added; the caller must include any terminator.
      return TransmitBytes(System.Text.Encoding.UTF8.GetBytes(command));
    }
  }
}

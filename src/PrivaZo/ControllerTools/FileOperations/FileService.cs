namespace PrivaZo.ControllerTools.FileOperations
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Threading;
  using PrivaZo.ControllerTools.Communication;
  using PrivaZo.ControllerTools.Common.Device;
  using NLog;

  /// <summary>
  /// Provides methods for manipulating files on devices.
  /// </summary>
  [System.CLSCompliant(false)]
  public class FileService : IDisposable
  {
    /// <summary>
    /// The maximum size (in bytes) of the file name to use for operations.
    /// </summary>
    public const int MaximumFileNameLength = 32;

    /// <summary>
    /// The device connection interface to use for transmissions and event notifications.
    /// </summary>
    private IDeviceConnection connection;

    /// <summary>
    /// The event used to notify the transmit methods that a valid packet has been received.
    /// </summary>
    private readonly ManualResetEventSlim receiveEvent;

    /// <summary>
    /// The last packet received by the service under evaluation.
    /// </summary>
    private ReceivedPacket lastRecievedPacket;

    /// <summary>
    /// The current file operation being performed.
    /// </summary>
    private FileOperation fileOperation;

    /// <summary>
    /// The size of the fixed file block to use for transfers.
    /// </summary>
    private const int MaxFileDataLength = 1700;

    /// <summary>
    /// The amount of time in milliseconds to wait for a command to be completed.
    /// </summary>
    public const int DefaultOperationTimeout = 5000;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileService"/> class.
    /// </summary>
    /// <param name="targetConnection">The device connection to utilize.</param>
    public FileService(IDeviceConnection targetConnection)
    {
      // The handler is not attached here. Responses are only seen after Initialize has been
      // called.
      this.connection = targetConnection;

      this.OperationTimeout = DefaultOperationTimeout;

      this.receiveEvent = new ManualResetEventSlim(false);
    }
    /// <summary>
    /// Gets or sets the operation timeout.
    /// </summary>
    public int OperationTimeout { get; set; }

    /// <summary>
    /// Gets the results of the last file operation.
    /// </summary>
    public FileOperationResultCode OperationResult { get; protected set; }

    /// <summary>
    /// Initializes the file service for commands.
    /// </summary>
    /// <returns>Always returns <see langword="false"/>.</returns>
    public bool Initialize()
    {
      // Lock the bus for command/response interaction.
      this.connection.LockBus();

      // The handler is attached only here, but Dispose always detaches it, so calling Initialize
      // twice would register the handler twice.
      this.connection.PacketReceived += this.ConnectionOnPacketReceived;

      // Return to the caller.
      return false;
    }

    /// <summary>
    /// Handles the incoming packet and stores it in a variable fo that the TransmitPacket call can
    /// process it and return to the user.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="packetReceivedEventArgs">The <see cref="PacketReceivedEventArgs"/> instance containing the event data.</param>
    private void ConnectionOnPacketReceived(IDeviceConnection device, PacketReceivedEventArgs packetReceivedEventArgs)
    {
      // Responses are filtered by the operation in progress. Type 21 is accepted for every
      // operation, type 23 only while writing, and type 25 only while reading.
      byte packetType = packetReceivedEventArgs.ReceivedPacket.Packet.Type;
      bool correctDirectoryType = false;
      bool correctReadType = false;
      bool correctWriteType = false;

      // Only handle packets from the connection in use.
      if (device == this.connection)
      {
        // Get the correct directory operation packet type.
        bool correctRemoveType = (FileOperation.RemoveFile == this.fileOperation)
                                    && (21 == packetType);

        correctDirectoryType = (((int)FileOperation.DirectoryListing) == (int)this.fileOperation) && (21 == packetType);

        correctWriteType = (FileOperation.OpenFileWrite == this.fileOperation) && ((21 == packetType) || (23 == packetType));

        correctReadType = (FileOperation.OpenFileRead == this.fileOperation) && ((21 == packetType) || (25 == packetType));

        // Check for the correct packet type and the process it.
        if (correctRemoveType || correctDirectoryType || correctWriteType || correctReadType)
        {
          // The packet is stored before the event is set, so a waiting TransmitPacket always sees
          // it once Wait returns.
          this.lastRecievedPacket = packetReceivedEventArgs.ReceivedPacket;

          // Set the signal for the transmit command.
          if (null != this.lastRecievedPacket)
            this.receiveEvent.Set();
        }
      }
    }

    /// <summary>
    /// Transmits a packet of any type and waits for the response to be stored in the last received packet.
    /// </summary>
    /// <param name="packet">The fully formed <see cref="Packet"/> instance to send.</param>
    /// <returns>
    ///   <see langword="true"/> if the operation is successful, <see langword="false"/> otherwise.
    /// </returns>
    private bool TransmitPacket(Packet packet)
    {
      // There is one outstanding request at a time. The shared packet field and the event make
      // concurrent calls on one instance interfere with each other.
      bool success = false;

      // Clear the last received packet.
      this.lastRecievedPacket = null;

      // Clear the event, we are about to overwrite it.
      this.receiveEvent.Reset();

      // Initiate the command/response transaction.
      if (this.connection.Send(packet) && this.receiveEvent.Wait(this.OperationTimeout))
      {
        // Send failing or a timeout after OperationTimeout milliseconds both produce false. A
        // response that arrives later can still set the event, but Reset clears it before the next
        // request.
        if (null != this.lastRecievedPacket)
        {
          success = true;
        }
      }

      // Return to the caller.
      return success;
    }

    /// <summary>
    /// Initializes the file system reading format to <paramref name="filePath"/>.
    /// </summary>
    /// <returns>Returns <see langword="true"/> if the command execution was successful, <see langword="false"/> otherwise.</returns>
    private bool RequestOpenFileForReading(string filePath)
    {
      bool success = false;

      OpenReadFormatter fileOpenRead = new OpenReadFormatter();

      // Create the packet.
      fileOpenRead.CreatePacket(this.connection.Address);

      // Set the file name.
      fileOpenRead.FileName = filePath;

      // Finish the packet.
      fileOpenRead.CompletePacket();

      if (this.TransmitPacket(fileOpenRead.Packet))
      {
        // Payload byte 0 holds the result, and 0 means Success.
        success = 0 == (int)((IList<byte>)this.lastRecievedPacket.Packet.GetPayload())[0];
      }

      // Return to the caller.
      return success;
    }

    /// <summary>
    /// Initializes the file system writing format to <paramref name="filePath"/>.
    /// </summary>
    /// <returns>Returns <see langword="true"/> if the command execution was successful, <see langword="false"/> otherwise.</returns>
    private bool RequestOpenFileForWriting(string filePath)
    {
      bool success = false;

      OpenWriteFormatter fileOpenWrite = new OpenWriteFormatter();

      // Create the packet.
      fileOpenWrite.CreatePacket(this.connection.Address);

      // Set the file name.
      fileOpenWrite.FileName = filePath;

      // Finish the packet.
      fileOpenWrite.CompletePacket();

      if (this.TransmitPacket(fileOpenWrite.Packet))
      {
        success = 0 == (int)((IList<byte>)this.lastRecievedPacket.Packet.GetPayload())[0];
      }

      // Return to the caller.
      return success;
    }

    /// <summary>
    /// Requests the reading of data to be read from an open file.
    /// </summary>
    /// <returns>Returns <see cref="ArraySegment{T}"/> of <see cref="Byte"/>.</returns>
    /// <exception cref="IOException">
    /// <para>Remote File Error.</para>
    /// </exception>
    private ArraySegment<byte> RequestReadFile()
    {
      FileReadFormatter fileRead = new FileReadFormatter();

      // Create the packet.
      fileRead.CreatePacket(this.connection.Address);

      // Complete the operation.
      fileRead.CompletePacket();

      // Send and receive the response.
      if (this.TransmitPacket(fileRead.Packet))
      {
        // Get the response packet payload.
        ArraySegment<byte> data = this.lastRecievedPacket.Packet.GetPayload();

        // A nonzero result code and a transport failure both end in the IOException below.
        if (0 == ((IList<byte>)data)[0])
        {
          // Return the data segment with the result portion removed.
          return new ArraySegment<byte>(data.Array, data.Offset + 1, data.Count - 1);
        }
      }

      // There was a problem communicating with the device.
      throw new IOException("Can not read file data from device.");
    }

    /// <summary>
    /// Sends a request to write from an array ot an open file.
    /// </summary>
    /// <param name="buffer">The array to write.</param>
    /// <returns>Returns <see langword="true"/> if the data was written, <see langword="false"/> otherwise.</returns>
    private bool RequestWriteFile(byte[] buffer)
    {
      bool success = false;

      FileWriteFormatter fileWrite = new FileWriteFormatter();

      // Create the packet.
      fileWrite.CreatePacket(this.connection.Address);

      // Set the file data.
      fileWrite.SetData(buffer);

      // Complete the operation.
      fileWrite.CompletePacket();

      // Send and receive the response.
      if (this.TransmitPacket(fileWrite.Packet))
      {
        // Get the response packet payload.
        success = 0 == (int)((IList<byte>)this.lastRecievedPacket.Packet.GetPayload())[0];
      }

      // Return to the caller.
      return success;
    }

    /// <summary>
    /// Sends a request to close the open file.
    /// </summary>
    /// <returns>Returns <see langword="true"/> if the file was closed, <see langword="false"/> otherwise.</returns>
    private bool RequestCloseFile()
    {
      bool success = false;

      CloseFormatter fileClose = new CloseFormatter();

      // Create the packet.
      fileClose.CreatePacket(this.connection.Address);

      // Complete the operation.
      fileClose.CompletePacket();

      // Send and receive the response.
      if (this.TransmitPacket(fileClose.Packet))
      {
        // Get the response packet payload.
        success = 0 == (int)((IList<byte>)this.lastRecievedPacket.Packet.GetPayload())[0];
      }

      // Return to the caller.
      return success;
    }

    /// <summary>
    /// Transmits a read file system command. On the remote interface, if invalid parameters are supplied,
    /// an error will be returned to the response's result code.
    /// </summary>
    /// <param name="sender">The background worker process.</param>
    /// <param name="filePathOnDevice">The path.. of the file to open/read. The path may be null.</param>
    /// <param name="filePathOnHost">The path.. of the file to create.</param>
    /// <param name="fileSize">The file size.</param>
    /// <returns>
    ///   <see langword="true"/> if the operation is successful, <see langword="false"/> otherwise.
    /// </returns>
    public bool ReadFile(object sender, string filePathOnDevice, string filePathOnHost, uint fileSize)
    {
      bool success = true;
      FileStream localFile = null;
      bool endOfFile = false;
      BackgroundWorker bwAsync = sender as BackgroundWorker;

      this.fileOperation = FileOperation.OpenFileRead;

      try
      {
        // FileMode.Create truncates an existing host file before anything is read from the device,
        // so a failed transfer still leaves the host file emptied or partial.
        using (localFile = new FileStream(filePathOnHost, FileMode.Create, FileAccess.Write))
        {
          if (null != bwAsync)
            bwAsync.ReportProgress(0);

          // Initialize the file state.
          if (success)
          {
            success = this.RequestOpenFileForReading(filePathOnDevice);
          }

          // If the operation was successful, read the data.
          if (success)
          {
            try
            {
              do
              {
                ArraySegment<byte> fileData = this.RequestReadFile();

                // The device signals end of file with a response that has no data after the result
                // byte.
                endOfFile = (0 == fileData.Count);

                localFile.Write(fileData.Array, fileData.Offset, fileData.Count);

                // For example, 850 bytes written of a 1700-byte fileSize reports 50. A fileSize of
                // 0 skips reporting, which avoids dividing by zero.
                if (null != bwAsync && 0 != fileSize)
                  bwAsync.ReportProgress((int)((localFile.Length * 100L) / fileSize));
              }
              while (false == endOfFile);
            }
            catch (IOException fileException)
            {
              success = false;
              Log.Error(fileException, "Data write error.");
            }
          }

          // The non-short-circuit & makes sure a close is always sent, including after a failed
          // open or read.
          success = success & this.RequestCloseFile();
          return success;
        }
      }
      catch (IOException fileException)
      {
        Log.Error(fileException, "File open error");
        return false;
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Transmits a write file system command. On the remote interface, if invalid parameters are supplied,
    /// an error will be returned to the response's result code.
    /// </summary>
    /// <param name="sender">The background worker to provide to the calling process.</param>
    /// <param name="filePathOnDevice">The device path.. The path may be null.</param>
    /// <param name="filePathOnHost">The host path.. The path may be null.</param>
    /// <returns>
    ///   <see langword="true"/> if the operation is successful, <see langword="false"/> otherwise.
    /// </returns>
    public bool WriteFile(object sender, string filePathOnDevice, string filePathOnHost)
    {
      bool success = true;
      FileStream localFile = null;
      // The first Read below overwrites this value before it is used.
      int bytesRead = MaxFileDataLength;
      byte[] dataBlock = null;
      int totalLength = 0;
      BackgroundWorker bwAsync = sender as BackgroundWorker;

      this.fileOperation = FileOperation.OpenFileWrite;

      try
      {
        using (localFile = new FileStream(filePathOnHost, FileMode.Open, FileAccess.Read))
        {
          dataBlock = new byte[MaxFileDataLength];

          // Read the first block.
          bytesRead = localFile.Read(dataBlock, 0, MaxFileDataLength);

          if (null != bwAsync)
            bwAsync.ReportProgress(0);

          // Initialize the file state.
          if (success)
          {
            success = this.RequestOpenFileForWriting(filePathOnDevice);
          }

          // If the operation was successful, write the data.
          if (success)
          {
            // A failed block write stops the loop on the next check. The block has still been
            // counted in the progress.
            while (success && bytesRead != 0)
            {
              try
              {
                // If this is the last block and it is not the full block size, resize the array to exactly what we had
                // written from the file. This keeps the device from receiving invalid (stale) data at the end of the block and 
                // wasting space on disk.
                if (bytesRead < MaxFileDataLength)
                {
                  // Each block holds at most 1700 bytes. A 4000-byte file, for example, is sent as
                  // 1700, 1700 and 600 bytes. An empty file sends no data blocks, only the open
                  // and the close.
                  Array.Resize(ref dataBlock, bytesRead);
                }

                success = this.RequestWriteFile(dataBlock);

                // Increment the written value.
                totalLength += bytesRead;
                if (null != bwAsync)
                  bwAsync.ReportProgress((int)((totalLength * 100) / localFile.Length));

                // Create a new data block.
                dataBlock = new byte[MaxFileDataLength];

                // Read the next block.
                bytesRead = localFile.Read(dataBlock, 0, MaxFileDataLength);
              }
              catch (IOException fileException)
              {
                // Early exit for an IO error
                success = false;
                Log.Error(fileException, "Data file read error.");
              }
            }
          }

          // Close the file. Confirm the file is closed even if the write fails.
          success = success & this.RequestCloseFile();
          return success;
        }
      }
      catch (IOException fileException)
      {

        Log.Error(fileException, "Data file open error.");
        return false;
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Deletes a single file from the destination path. Wildcards and directory deletion are not allowed.
    /// </summary>
    /// <param name="filePathOnDevice">The device path.. The path may be null.</param>
    /// <returns>
    ///   <see langword="true"/> if the operation is successful, <see langword="false"/> otherwise.
    /// </returns>
    public bool RemoveFile(string filePathOnDevice)
    {
      // fileOperation is set only after the packet is built but before sending, so the handler
      // accepts the type 21 reply.
      bool success = false;

      // Set the filename.
      RemoveFileRequestFormatter removeFileRequest = new RemoveFileRequestFormatter();

      // Create the packet.
      removeFileRequest.CreatePacket(this.connection.Address);

      // Set the file name.
      removeFileRequest.FileName = filePathOnDevice;

      // Complete the operation.
      removeFileRequest.CompletePacket();

      // Set the operation code.
      this.fileOperation = FileOperation.RemoveFile;

      if (this.TransmitPacket(removeFileRequest.Packet))
      {
        success = 0 == (int)((IList<byte>)this.lastRecievedPacket.Packet.GetPayload())[0];
      }

      return success;
    }

    /// <summary>
    /// Gets the items contained in the current device directory.
    /// </summary>
    /// <returns>An <see cref="IList{ControllerFileInformation}" /> containing all files on the device as <see cref="ControllerFileInformation"/> instances.</returns>
    public IList<ControllerFileInformation> ListDirectory()
    {
      List<ControllerFileInformation> directoryList = new List<ControllerFileInformation>();
      IList<ControllerFileInformation> result = null;
      IList<byte> packetData = null;
      bool parseSuccessful = false;
      bool complete = false;

      DirectoryListRequestFormatter directoryListRequest = new DirectoryListRequestFormatter();

      // Create the request packet.
      directoryListRequest.CreatePacket(this.connection.Address);

      // Complete the operation.
      directoryListRequest.CompletePacket();

      // Set the operation code.
      this.fileOperation = FileOperation.DirectoryListing;

      // The same request packet, with the same CRC, is resent for every page of the listing.
      do
      {
        // Clear the loop parsing flag.
        parseSuccessful = false;

        // Transmit a read for each directory entry.
        if (this.TransmitPacket(directoryListRequest.Packet))
        {
          packetData = this.lastRecievedPacket.Packet.GetPayload();

          // Reading packetData[0] needs a non-empty payload.
          if ((((int)FileOperationResultCode.Success) == (int)packetData[0]) || (((int)FileOperationResultCode.FileListingNotComplete) == (int)packetData[0]))
          {
            // Parse the incoming packet for directory listings.
            result = DirectoryListingParser.GetDirectoryListing(this.lastRecievedPacket.Packet);

            // If that was successful, there was a directory listing type packet -- so handle it.
            if (null != result)
            {
              // A directory parsing result packet was recieved, so flag that we can read another one.
              parseSuccessful = true;

              // Add any new files to the master list that was discovered.
              directoryList.AddRange(result);
            }
          }

          // This is the point where the device indicates that there are others.
          complete = ((int)FileOperationResultCode.FileListingNotComplete) != (int)packetData[0];

        }
      }
      while ((true == parseSuccessful) && (false == complete));

      // A failed transmit or a parse failure returns whatever was gathered so far, possibly an
      // empty list, and never null.
      return directoryList;
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      // The bus locked in Initialize is not released here.
      if (disposing)
      {
        // Unregister events of interest.
        this.connection.PacketReceived -= this.ConnectionOnPacketReceived;

        // Release resources.
        if (null != this.receiveEvent)
        {
          this.receiveEvent.Dispose();
        }
      }
    }

    /// <summary>
    /// Dispose of the file service.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private static readonly Logger Log = LogManager.GetLogger("FileService");
  }
}

/*
 * A request names the items to act on, a command type, and either source and target folders or a
 * storage context; a factory turns it into one TransferCommandItem per item, and the transfer
 * queue runs each through Execute. Execute records any exception before rethrowing it, so it can
 * be read later through Error(). A TransferCommandItem of an Upload request with a target folder
 * copies a file between storages through TransferCodec, writing a download under a temporary name
 * and moving it into place; every other case falls back to the base command's delete or folder
 * creation. PhysicalCommandFactory gives the request a PhysicalFileProcessor that keeps the last
 * output stream it opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Options;
using TorbeRo.Client.Command.CommandQueue;

namespace TorbeRo.Client.Command
{
    /// <summary>
    /// Upload puts the request's items into its target folder (whatever storages the two sides
    /// are: local to cloud uploads, cloud to local downloads), Delete removes them, Transfer makes
    /// a folder item exist.
    /// </summary>
    public enum CommandType
    {
        Upload,
        Delete,
        Transfer
    }

    public class CommandOptions
    {
        private string fileName;

        /// <summary>
        /// The name a download is written under before it takes the item's own name (a download
        /// never shows half-written under the real name).
        /// </summary>
        public void SetFileName(string name)
        {
            // Null by default; TransferCommandItem treats any non-null name as marking the
            // transfer as a download.
            fileName = name;
        }

        public string GetFileName()
        {
            return fileName;
        }
    }

    public class DeleteOptions : CommandOptions
    {
        private readonly bool trashDisabled;

        public DeleteOptions(bool trashDisabled)
        {
            this.trashDisabled = trashDisabled;
        }

        public bool IsTrashDisabled()
        {
            return trashDisabled;
        }
    }

    public class CommandRequest : IQueueItemId
    {
        private readonly List<StorageItem> items;
        private readonly CommandType type;
        private readonly StorageFolder source;
        private readonly StorageFolder target;
        private readonly CommandOptions options;
        private readonly StorageBase context;
        /// <summary>
        /// Set only by PhysicalCommandFactory; the second constructor leaves source and target
        /// null, so a TransferCommandItem built from such a request always takes the base Run path.
        /// </summary>
        internal object processor;

        public CommandRequest(List<StorageItem> items, CommandType type, StorageFolder source, StorageFolder target, CommandOptions options)
        {
            this.items = items;
            this.type = type;
            this.source = source;
            this.target = target;
            // Options() is never null: without options, a plain CommandOptions is used, whose
            // GetFileName returns null, so the transfer counts as an upload.
            this.options = options ?? new CommandOptions();
        }

        public CommandRequest(List<StorageItem> items, CommandType type, StorageBase context)
        {
            this.items = items;
            this.type = type;
            this.context = context;
            this.options = new CommandOptions();
        }

        public List<StorageItem> Items()
        {
            return items;
        }

        public CommandType Type()
        {
            return type;
        }

        public StorageFolder Source()
        {
            return source;
        }

        public StorageFolder Target()
        {
            return target;
        }

        public CommandOptions Options()
        {
            return options;
        }

        /// <summary>What runs the request's commands on local files (a PhysicalFileProcessor), else null.</summary>
        public object Processor()
        {
            return processor;
        }
    }

    /// <summary>One command of a request: one item to put, delete or make.</summary>
    public class CommandItem
    {
        protected readonly CommandRequest request;
        protected readonly StorageItem target;
        /// <summary>
        /// Set only when Run throws; stays null after a successful run.
        /// </summary>
        private Exception error;

        public CommandItem(CommandRequest request, StorageItem target)
        {
            this.request = request;
            this.target = target;
        }

        public IQueueItemId Request()
        {
            return request;
        }

        public CommandType Type()
        {
            return request.Type();
        }

        /// <summary>The item the command acts on.</summary>
        public StorageItem Target()
        {
            return target;
        }

        public Exception Error()
        {
            return error;
        }

        public void Execute()
        {
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                // The exception is stored, then rethrown so the queue can log it and mark the
                // entry Failed.
                error = ex;
                throw;
            }
        }

        protected virtual void Run()
        {
            if (Type() == CommandType.Delete)
            {
                DeleteOptions options = request.Options() as DeleteOptions;
                // The second argument is true unless the request carries DeleteOptions(false);
                // plain CommandOptions count the same as a disabled trash.
                target.GetContext().Delete(target, options == null || options.IsTrashDisabled());
            }
            else if (target is StorageFolder)
                target.GetContext().GetFolder(target.GetFullPath(), true);
        }
    }

    /// <summary>
    /// A command that copies a file between storages, throttled by the bandwidth limit of its
    /// direction, and encrypts an upload / decrypts a download when Encryption() asks for it.
    /// </summary>
    public class TransferCommandItem : CommandItem
    {
        /// <summary>
        /// One settings object per command; callers adjust it through Encryption() before the queue
        /// runs the command.
        /// </summary>
        private readonly EncryptionSettings encryption = new EncryptionSettings();

        public TransferCommandItem(CommandRequest request, StorageItem target) : base(request, target) { }

        public EncryptionSettings Encryption()
        {
            return encryption;
        }

        protected override void Run()
        {
            StorageFolder folder = request.Target();
            // Only an Upload request with a target folder copies data; Delete, Transfer and
            // requests built without folders go to the base command.
            if (Type() != CommandType.Upload || folder == null)
            {
                base.Run();
                return;
            }
            StorageBase to = folder.GetContext();
            // The item keeps its own name in the target folder, e.g. a.txt goes to the target
            // folder as a.txt.
            string finalPath = StorageBase.Combine(folder.GetFullPath(), target.GetName());
            if (target is StorageFolder)
            {
                to.GetFolder(finalPath, true);
                return;
            }
            // Only a download names its file in the options (SyncController sets it).
            string tempName = request.Options().GetFileName();
            bool download = tempName != null;
            // A download with the temporary name a.tmp is written to a.tmp in the target folder
            // and renamed to a.txt afterwards; an upload writes straight to the final path.
            string writePath = download ? StorageBase.Combine(folder.GetFullPath(), tempName) : finalPath;
            Bandwidth limit = download ? TransferLimits.GetDownload() : TransferLimits.GetUpload();
            // With a processor, the output is opened through it so it keeps the stream; otherwise
            // the target storage opens it directly.
            PhysicalFileProcessor processor = request.Processor() as PhysicalFileProcessor;
            try
            {
                // The cast holds because folders returned earlier; the source is read from the
                // item's own storage.
                using (Stream input = target.GetContext().OpenRead((StorageFile)target))
                using (Stream output = processor != null ? processor.Open(to, writePath) : to.OpenWrite(writePath))
                {
                    // The same encryption settings and bandwidth limit serve both directions: a
                    // download is decoded, an upload encoded.
                    if (download)
                        TransferCodec.Decode(input, output, encryption, limit);
                    else
                        TransferCodec.Encode(input, output, encryption, limit);
                }
                // The rename comes after both streams are disposed, so the file is closed before
                // it takes its final name.
                if (writePath != finalPath)
                    to.Move(writePath, finalPath);
            }
            catch (Exception)
            {
                // A half-written (or unplaceable) download is not left behind under its temporary name.
                if (writePath != finalPath && to.GetFile(writePath).Exists())
                    to.Delete(to.GetFile(writePath), true);
                // Rethrowing lets Execute record the error and the queue report the command as
                // Failed.
                throw;
            }
        }
    }

    /// <summary>Keeps the local file a command writes, until the queue reports the command finished.</summary>
    public class PhysicalFileProcessor
    {
        /// <summary>
        /// One processor is shared by all commands of a request, so this holds the stream opened
        /// most recently.
        /// </summary>
        private IDisposable handle;

        internal Stream Open(StorageBase storage, string path)
        {
            Stream stream = storage.OpenWrite(path);
            handle = stream;
            return stream;
        }

        public IDisposable Handle()
        {
            // Nothing opened yet gives a new empty MemoryStream, so a caller can dispose the
            // result without checking for null.
            return handle ?? new MemoryStream();
        }
    }

    public abstract class CommandFactory
    {
        public virtual CommandOptions CreateOptions()
        {
            return new CommandOptions();
        }

        public virtual List<CommandItem> CreateCommands(CommandRequest request)
        {
            // One command per item, in the request's order; an empty item list gives an empty
            // command list.
            List<CommandItem> commands = new List<CommandItem>();
            foreach (StorageItem item in request.Items())
                commands.Add(new TransferCommandItem(request, item));
            return commands;
        }
    }

    public class PhysicalCommandFactory : CommandFactory
    {
        private static readonly PhysicalCommandFactory instance = new PhysicalCommandFactory();

        public static PhysicalCommandFactory Instance()
        {
            return instance;
        }

        public override List<CommandItem> CreateCommands(CommandRequest request)
        {
            // The processor is set before the commands are built, so every command of the request
            // shares it.
            request.processor = new PhysicalFileProcessor();
            return base.CreateCommands(request);
        }
    }

    /// <summary>
    /// Keeps the base behaviour unchanged: its requests get no processor, so each command writes
    /// through the target storage's own OpenWrite, as do the Azure and Google factories below.
    /// </summary>
    public class S3CommandFactory : CommandFactory
    {
        private static readonly S3CommandFactory instance = new S3CommandFactory();

        public static S3CommandFactory Instance()
        {
            return instance;
        }
    }

    public class AzureCommandFactory : CommandFactory
    {
        private static readonly AzureCommandFactory instance = new AzureCommandFactory();

        public static AzureCommandFactory Instance()
        {
            return instance;
        }
    }

    public class GoogleCommandFactory : CommandFactory
    {
        private static readonly GoogleCommandFactory instance = new GoogleCommandFactory();

        public static GoogleCommandFactory Instance()
        {
            return instance;
        }
    }
}

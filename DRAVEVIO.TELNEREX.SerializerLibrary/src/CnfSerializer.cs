using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Capability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.SerializerLibrary.Properties;

namespace DRAVEVIO.TELNEREX.SerializerLibrary
{
    /// <summary>
    /// Serializes capability files in CNF file format.
    /// </summary>
    [Export (typeof (ICapabilitySerializer))]
    public class CnfSerializer : ICapabilitySerializer
    {
        /// <summary>
        /// The code that keeps text after a comment close skips 2 characters, which is the length
        /// of COMMENT_END.
        /// </summary>
        private const string COMMENT_START = "/*";
        private const string COMMENT_END = "*/";

        /// <summary>
        /// Gets the supported stream format.
        /// </summary>
        /// <value>
        /// The CNF file format.
        /// </value>
        public IStreamFormat SupportedStreamFormat
        {
            get
            {
                // A new format object is built on each read of the property.
                return new FileStreamFormat { FileExtension = "cnf", FileFormatName = "CNF file" };
            }
        }

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>
        /// The logger for logging.
        /// </value>
        public DRAVEVIO.TELNEREX.Commons.Log.ILogger Logger
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the support stream formats.
        /// </summary>
        /// <value>
        /// CNF does not support support streams, so this value is always an empty enumeration.
        /// </value>
        public IEnumerable<IStreamFormat> SupportStreamFormats
        {
            get
            {
                // A new empty array is returned on each read.
                return new IStreamFormat[0];
            }
        }

        /// <summary>
        /// Serializes the specified capability.
        /// </summary>
        /// <param name="capabilityDescription">The capability description.</param>
        /// <param name="capabilityStream">The capability stream.</param>
        /// <param name="supportStreams">The support streams.</param>
        /// <exception cref="System.NotSupportedException">Always since serialization to CNF file format is not supported.</exception>
        public void Serialize(CapabilityDescription capabilityDescription, Stream capabilityStream, IEnumerable<Stream> supportStreams)
        {
            // Throws on every call, whatever the arguments, so callers can only read CNF.
            throw new NotSupportedException(Resources.exception_cnfSerializationNotSupported);
        }

        /// <summary>
        /// DeSerializes the specified capability.
        /// </summary>
        /// <param name="capabilityStream">The capability stream.</param>
        /// <param name="supportStreams">The support streams.</param>
        /// <returns>
        /// The capability description.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">capabilityStream must not be null.</exception>
        public CapabilityDescription DeSerialize(Stream capabilityStream, IEnumerable<Stream> supportStreams)
        {
            if (capabilityStream == null)
            {
                throw new ArgumentNullException("capabilityStream");
            }

            // Disposing the StreamReader also closes the caller's capabilityStream, so the stream
            // cannot be reused after this call.
            using (StreamReader reader = new StreamReader(capabilityStream))
            {
                IEnumerable<ParameterDescription> capabilityParameters = ReadParameters(reader);

                CapabilityDescription capability = new CapabilityDescription();
                foreach (ParameterDescription parameter in capabilityParameters)
                {
                    capability.Parameters.AddParameterDescription(parameter);
                }

                return capability;
            }
        }

        private IEnumerable<ParameterDescription> ReadParameters(StreamReader reader)
        {
            List<ParameterDescription> parameters = new List<ParameterDescription>();

            List<String> capabilityLines = new List<String>();
            String currentLine;
            // The whole stream is read into memory before parsing, and trimming each line lets
            // later checks such as line == "COMMAND" match indented lines.
            while ((currentLine = reader.ReadLine()) != null)
            {
                capabilityLines.Add(currentLine.Trim());
            }

            List<string> listWithoutComments = RemoveComments(capabilityLines);
            
            // Remove empty lines for simpler analysis
            listWithoutComments.RemoveAll(line => line == string.Empty);

            // If no FEATURE_SECTION line exists, SkipWhile consumes everything and the capability
            // ends up with no parameters.
            List<string> parameterDefinitions = listWithoutComments.SkipWhile(line => line != "FEATURE_SECTION").ToList();
            // Remove FEATURE_SECTION
            parameterDefinitions.Remove("FEATURE_SECTION");
            // Remove everything after the last parameter
            parameterDefinitions = parameterDefinitions.TakeWhile(line => line != "REMOTE_GROUP" && line != "SWITCH_SECTION" && line != "DISPLAY_SECTION").ToList();

            List<List<string>> commandBlocks = new List<List<string>>();
            List<string> commandBlock = new List<string>();
            foreach (string line in parameterDefinitions)
            {
                // Lines starting with CASE never open a block, and those lines and lines ending
                // with END_CASE are dropped. The COMMAND line itself is not stored, so a block's
                // first line is the line after COMMAND, and any lines before the first COMMAND
                // form a block of their own.
                if (! IsCaseStart(line) && IsCommandBlockStart(line))
                {
                    // Start of new command block
                    commandBlock = AddCommandBlock(commandBlock, commandBlocks);
                }
                else if (! IsCaseStart(line) && ! IsCaseEnd(line))
                {
                    commandBlock.Add(line);
                }
            }
            // Adds the last open block, since no COMMAND line follows it; the returned fresh list
            // is not needed.
            AddCommandBlock(commandBlock, commandBlocks);

            foreach (List<String> param in commandBlocks)
            {
                parameters.Add(ReadParameter(param));
            }

            return parameters;
        }

        private List<string> AddCommandBlock(List<string> commandBlock, List<List<string>> commandBlocks)
        {
            // Empty blocks, such as from two COMMAND lines in a row, are skipped, and a block is
            // also skipped when an earlier block has the same first line. For example, two blocks
            // both starting with CODE: A1 yield only the first. Indexing x[0] cannot fail because
            // only non-empty blocks are ever added.
            if (commandBlock.Any() && commandBlocks.All(x => x[0] != commandBlock[0]))
            {
                commandBlocks.Add(commandBlock);
            }

            // Start of new command
            return new List<string>();
        }

        /// <summary>
        /// CODE becomes both Code and Identifier, and EXPLANATION becomes both Name and FullName.
        /// For example, EXPLANATION: "Volume" with CODE: V1 gives the description "Volume (V1)". A
        /// missing attribute is null and is formatted as empty text, giving e.g. " (V1)".
        /// </summary>
        private ParameterDescription ReadParameter (List<string> commandBlock)
        {
            string parameterCode = ReadParameterAttributeValue(commandBlock, "CODE");
            string explanation = ReadParameterAttributeValue(commandBlock, "EXPLANATION");
            string parameterDescription = string.Format("{0} ({1})", explanation, parameterCode);

            return new ParameterDescription
            {
                Code = parameterCode,
                Identifier = parameterCode,
                Name = explanation,
                FullName = explanation,
                Description = parameterDescription
            };
        }

        private string ReadParameterAttributeValue(IEnumerable<string> commandBlock, string attributeName)
        {
            // Matching is by prefix, so a line such as CODEX: 5 also counts for CODE, and
            // SingleOrDefault throws InvalidOperationException if more than one line matches.
            string attributeLine = commandBlock.SingleOrDefault(l => l.Trim().StartsWith(attributeName));

            if (attributeLine != null)
            {
                // Everything after the first colon is taken, quotes removed.
                return attributeLine.Split(new[] { ':' }, 2)[1].Trim().Replace("\"", "");
            }

            return null;
        }

        private List<string> RemoveComments (List<string> lines)
        {
            bool commentOpen = false;

            List<String> linesWithoutComments = new List<string>();
            foreach (string line in lines)
            {
                if (commentOpen)
                {
                    if (line.Contains (COMMENT_END))
                    {
                        // Get the remaining part after comment close
                        if (! line.EndsWith(COMMENT_END))
                        {
                            int commentEndPos = line.IndexOf(COMMENT_END);
                            string remainingPart = line.Substring(commentEndPos + 2);
                            linesWithoutComments.Add(remainingPart);
                        }

                        commentOpen = false;
                    }

                    // Ignore this line since it is part of a comment
                    continue;
                }
                else if (line.Contains (COMMENT_START) && line.Contains (COMMENT_END))
                {
                    // Case: Comment close in the same line
                    if (! line.StartsWith(COMMENT_START) || ! line.EndsWith(COMMENT_END))
                    {
                        throw new NotSupportedException(string.Format(Resources.exception_unsupportedInlineComment, line));
                    }

                    // A whole-line comment is dropped entirely.
                    continue;
                }
                else if (line.Contains (COMMENT_START))
                {
                    if (! line.StartsWith(COMMENT_START))
                    {
                        int commentStartPos = line.IndexOf(COMMENT_START);
                        string remainingPart = line.Substring(0, commentStartPos);
                        linesWithoutComments.Add(remainingPart);
                    }
                    
                    commentOpen = true;
                    continue;
                }

                // Just add the unchanged line
                linesWithoutComments.Add (line);
            }

            return linesWithoutComments;
        }

        private bool IsCommandBlockStart (string line)
        {
            return line == "COMMAND";
        }

        private bool IsCaseStart (string line)
        {
            // A prefix test, so any line beginning with CASE counts as a case start.
            return line.StartsWith ("CASE");
        }

        private bool IsCaseEnd (string line)
        {
            // A suffix test, so any line ending with END_CASE counts as a case end.
            return line.EndsWith ("END_CASE");
        }

        private bool IsEndOfFeatureSection (string line)
        {
            // True only for a line that is neither COMMAND nor a case marker and has no colon,
            // i.e. not an attribute line.
            return ! IsCommandBlockStart(line) && ! IsCaseStart(line) && ! IsCaseEnd(line) && ! line.Contains(":");
        }
    }
}

/*
 * Converts a menu file to and from a flat byte layout, and gives named access to one byte of an
 * E2Mem table. Serialize writes a version byte, then for each item its flag, parent, text-index
 * and code-index bytes, a length-prefixed ASCII name and eight shortcut bytes. Visible items also
 * get a 120-byte IR code block, and the output closes with 0xFF 0xFF and two zero bytes.
 * Deserialize walks that layout with a state machine over DAT_FILE_ID, refilling the menu file's
 * lists in place until it meets a flag byte of 0xFF.
 */
using System;
using System.Text;
using System.IO;
using IRConfigurator.Omni;

namespace IRConfigurator.Data
{
    /// <summary>
    /// IRSequenceDelay reads and writes byte offset 0 of the inherited Data.
    /// </summary>
    public class IRConfigTable : E2Mem
    {
        const byte IR_SEQUENCE_DELAY = 0;

        public IRConfigTable(UInt16 _location, UInt16 _size) : base(_location, _size, 0)
        { }

        public byte IRSequenceDelay
        {
            get { return Data[IR_SEQUENCE_DELAY]; }
            set { Data[IR_SEQUENCE_DELAY] = value; }
        }
    }

    public class OmniDatFormatter
    {
        /// <summary>
        /// States of the Deserialize reader in file order; each one says what the next stream byte
        /// means, and every record starts at DAT_FLAG.
        /// </summary>
        enum DAT_FILE_ID
        {
            DAT_VERSION,
            DAT_FLAG,
            DAT_PARENT,
            DAT_TEXTINDEX,
            DAT_CODEINDEX,
            DAT_NAME,
            DAT_SHORTCUT,
            DAT_IRCODE,
        };

        public static void Serialize(ref Stream stream, MenuFile<OmniMenuItem> menuFile)
        {
            // version
            stream.WriteByte((byte)menuFile.Version);

            foreach (OmniMenuItem item in menuFile.MenuList)
            {
                byte[] buffer;

                // flags
                stream.WriteByte(item.Flags);

                // parent 
                stream.WriteByte(item.Parent);

                // text index
                stream.WriteByte(item.TextIndex);

                //  code index
                stream.WriteByte(item.OpCodeIndex);

                // name length
                stream.WriteByte((byte)item.Name.Length);

                // name 
                buffer = Encoding.ASCII.GetBytes(item.Name);
                // Encoding.ASCII gives exactly one byte per character, non-ASCII ones included, so
                // buffer holds Name.Length bytes, and all of them are copied after the length
                // byte.
                for (int i = 0; i < item.Name.Length; i++)
                {
                    stream.WriteByte(buffer[i]);
                }

                // shortcut
                for (int i = 0; i < 8; i++)
                {
                    // Deserialize treats a zero shortcut byte as no shortcut, so a file written
                    // here assigns none.
                    stream.WriteByte(0);
                }

                // IRCode
                if(item.Visible)
                {
                    buffer = item.GetIRCode();
                    // A shorter code is padded with zeros and bytes past index 119 are dropped, so
                    // a 40-byte code becomes 40 bytes followed by 80 zeros.
                    for (int i = 0; i < 120; i ++)
                    {
                        if (i < buffer.Length)
                        {
                            stream.WriteByte(buffer[i]);
                        }
                        else
                        {
                            stream.WriteByte(0);
                        }
                    }
                }
            }
            // end of record:
            stream.WriteByte(0xFF);
            stream.WriteByte(0xFF);

            // empty index
            stream.WriteByte(0);
            stream.WriteByte(0);
        }

        /// <summary>
        /// Reads one byte per loop pass and lets fileID decide what it means, while the name,
        /// shortcut and IR code states read their remaining bytes themselves. Items join MenuList
        /// as soon as their flag byte arrives, so a stream that fails partway leaves the items read
        /// so far in the list.
        /// </summary>
        public static void Deserialize(Stream stream, MenuFile<OmniMenuItem> menuFile)
        {
            int readByte;
            byte data;
            byte[] buffer;

            DAT_FILE_ID fileID = DAT_FILE_ID.DAT_VERSION;
            OmniMenuItem item = null;

            menuFile.MenuList.Clear();
            menuFile.Shortcuts.Clear();
            menuFile.SetShortcutIndex();
            menuFile.SetShortcutList();

            // A stream that ends without a 0xFF flag byte just leaves this loop, which skips the
            // SetShortcutIndex call made at the marker.
            while ((readByte = stream.ReadByte()) != -1)
            {
                data = (byte)readByte;
                switch (fileID)
                {
                    case DAT_FILE_ID.DAT_VERSION:
                        menuFile.Version = (IRMENU_VERSION)data;
                        fileID = DAT_FILE_ID.DAT_FLAG;
                        break;

                    case DAT_FILE_ID.DAT_FLAG:
                        item = new OmniMenuItem();
                        item.Flags = data;
                        if (item.Flags != 0xFF)
                        {
                            menuFile.MenuList.Add(item);
                            fileID = DAT_FILE_ID.DAT_PARENT;
                        }
                        else
                        {
                            menuFile.SetShortcutIndex();
                            return;
                        }
                        break;

                    case DAT_FILE_ID.DAT_PARENT:
                        item.Parent = data;
                        fileID = DAT_FILE_ID.DAT_TEXTINDEX;
                        break;

                    case DAT_FILE_ID.DAT_TEXTINDEX:
                        item.TextIndex = data;
                        fileID = DAT_FILE_ID.DAT_CODEINDEX;
                        break;

                    case DAT_FILE_ID.DAT_CODEINDEX:
                        item.OpCodeIndex = data;
                        fileID = DAT_FILE_ID.DAT_NAME;
                        break;

                    case DAT_FILE_ID.DAT_NAME:
                        // A length of 0 gives an empty name, and a stream that ends inside the
                        // name throws EndOfStreamException.
                        byte length = data;

                        buffer = new byte[length];
                        for (int i = 0; i < length; i ++ )
                        {
                            readByte = stream.ReadByte();
                            if (readByte == -1)
                                throw new EndOfStreamException();
                            buffer[i] = (byte)readByte;
                        }

                        item.Name = System.Text.Encoding.ASCII.GetString(buffer);

                        fileID = DAT_FILE_ID.DAT_SHORTCUT;
                        break;

                    case DAT_FILE_ID.DAT_SHORTCUT:
                        
                        if (data > 0)
                        {
                            // Shortcut bytes are 1-based: value 3 stores the item at Shortcuts[2],
                            // and 0 fills no slot. This is the first of eight bytes, and the loop
                            // below reads the other seven.
                            menuFile.Shortcuts[data - 1] = item;
                        }
                        
                        for (int i = 0; i < 7; i++)
                        {
                            data = (byte)stream.ReadByte();
                            if (data > 0)
                            {
                                menuFile.Shortcuts[data - 1] = item;
                            }
                        }

                        if((item.Flags & (byte)MenuItemFlag.VISIBLE) > 0)
                        {
                            // A visible record with parent 255 carries no code.
                            if(item.Parent != 255)
                                fileID = DAT_FILE_ID.DAT_IRCODE;
                            else
                                fileID = DAT_FILE_ID.DAT_FLAG;
                        }
                        else
                        {
                            fileID = DAT_FILE_ID.DAT_FLAG;
                        }
                        break;

                    case DAT_FILE_ID.DAT_IRCODE:
                        // The first of the 120 bytes is the one the main loop already read into
                        // data, so only 119 more come from the stream.
                        buffer = new byte[120];
                        for (int i = 0; i < 120; i++)
                        {
                            if(i > 0)
                                data = (byte)stream.ReadByte();
                            buffer[i] = data;
                        }
                        
                        item.AddIRCode(buffer, false);

                        fileID = DAT_FILE_ID.DAT_FLAG;
                        break;  
                }
            }
        }
    }
}

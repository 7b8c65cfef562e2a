/*
 * Reads a table of material numbers and source folders from an XML file in the working directory
 * and builds assignments for two device types. The constructor collects MaterialNumber and
 * SourceFilesFolder pairs under the MR_EXPERT and SELVENIA tags and stores them in a static list.
 * When given a TextBox for output, it also loads each distinct source folder once through
 * SourceLoader. The loaded HMI, basis, config and image handlers are then handed by reference to
 * every assignment that names that folder, and the article numbers found are written to the
 * TextBox. SourceFolderData bundles one folder's handlers, while SourceFolderAssignment is only
 * the name and device key used to find distinct folders.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace ObleNia
{
    /// <summary>
    /// All work happens in the constructor, so creating a new loader rereads the file and resets
    /// both result fields.
    /// </summary>
    public class DeviceAssignmentLoader
    {
        /// <summary>
        /// Static, so each new loader replaces the list seen by every user of the class. It stays
        /// null when the file is missing or fails to load.
        /// </summary>
        public static List<DeviceAssignment> DeviceAssignmentList = null;
        /// <summary>
        /// One entry per distinct folder and device. It stays null unless txt was given and at
        /// least one assignment was found.
        /// </summary>
        public List<SourceFolderData> AllExistedSources = null;

        /// <summary>
        /// Passing null for txt still fills DeviceAssignmentList but skips folder loading and
        /// logging. Each assignment then keeps the empty handlers created by its own
        /// SourceFolderData.
        /// </summary>
        public DeviceAssignmentLoader(TextBox txt)
        {
            DeviceAssignmentList = null;
            AllExistedSources = null;

            // Relative path, resolved against the current working directory, which is the same
            // directory the folders are later loaded from.
            if (File.Exists("Device_To_Material_Number_Assignment.xml"))
            {

                XmlDocument deviceAssignmentXmlDocument = new XmlDocument();
                try
                {
                    deviceAssignmentXmlDocument.Load("Device_To_Material_Number_Assignment.xml");
                }
                catch (Exception e)
                {
                    // On a read or parse error the user sees a message box, and both fields remain
                    // null.
                    MessageBox.Show("XML-Datei Ladefehler:" + Environment.NewLine + Environment.NewLine + e.Message);
                    return;
                }

                List<DeviceAssignment> l1 = GetDeviceAssignmentListAccordingToDevice(deviceAssignmentXmlDocument, "MR_EXPERT");
                List<DeviceAssignment> l2 = GetDeviceAssignmentListAccordingToDevice(deviceAssignmentXmlDocument, "SELVENIA");

                if (l1 != null && l2 != null)
                {
                    // MR_EXPERT entries come first, then SELVENIA, each in document order.
                    DeviceAssignmentList = l1.Concat(l2).ToList();

                    if (txt != null && DeviceAssignmentList != null && DeviceAssignmentList.Count != 0)
                    {
                        // One entry per distinct folder name and devID, so a folder shared by several
                        // article numbers of one device is loaded once.
                        List<SourceFolderAssignment> l = new List<SourceFolderAssignment>();

                        foreach (DeviceAssignment cda in DeviceAssignmentList)
                        {
                            bool b_add = true;

                            // Linear search of the entries kept so far. The key is the pair of
                            // name and devID, so one folder name used by both devices is loaded
                            // twice, once per devID.
                            foreach (SourceFolderAssignment sf in l)
                            {
                                if (cda.Source.Name == sf.Name && cda.Source.devID == sf.devID)
                                {
                                    b_add = false;
                                    break;
                                }
                            }

                            if (b_add == true)
                            {
                                l.Add(new SourceFolderAssignment(cda.Source.Name, cda.Source.devID));
                            }
                        }

                        if (l.Count > 0)
                        {
                            AllExistedSources = new List<SourceFolderData>();

                            foreach (SourceFolderAssignment a in l)
                            {
                                SourceFolderData sd = new SourceFolderData(a.Name, a.devID);
                                // Fills the five other TextBox arguments and is disposed after the
                                // call. txt is the only TextBox from the caller that gets passed.
                                TextBox tmp = new TextBox();

                                // The handler objects created by the SourceFolderData constructor
                                // are passed in so the call can fill them for this folder.
                                SourceLoader.LoadSourceFromFolder(System.IO.Directory.GetCurrentDirectory(), 
                                                                        sd.Name, sd.devID, txt, tmp, tmp, tmp, tmp, tmp, sd.HMI, sd.Basis, sd.Images, sd.Config);
                                tmp.Dispose();

                                AllExistedSources.Add(sd);
                            }

                            foreach (DeviceAssignment cda in DeviceAssignmentList)
                            {

                                // Each assignment takes the handler objects by reference from the
                                // matching loaded folder, so assignments sharing a folder share
                                // the same handler instances.
                                switch (cda.Source.devID)
                                {
                                    // MR_EXPERT
                                    case (int)DEVICES_ID.MR_EXP:
                                        // Looks for the loaded folder with the same name and
                                        // devID. The break stops at the first match, and an
                                        // assignment with no match keeps its own empty handlers.
                                        foreach (SourceFolderData sf in AllExistedSources)
                                        {

                                            if (sf.Name == cda.Source.Name)
                                            {
                                                if (sf.devID == (int)DEVICES_ID.MR_EXP)
                                                {
                                                    cda.Source.Basis = sf.Basis;
                                                    cda.Source.HMI = sf.HMI;
                                                    cda.Source.Config = sf.Config;
                                                    cda.Source.Images = sf.Images;
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    // SELVENIA
                                    case (int)DEVICES_ID.MR_ULT:
                                        // Same lookup for SELVENIA entries, which carry the MR_ULT
                                        // id.
                                        foreach (SourceFolderData sf in AllExistedSources)
                                        {

                                            if (sf.Name == cda.Source.Name)
                                            {
                                                if (sf.devID == (int)DEVICES_ID.MR_ULT)
                                                {
                                                    cda.Source.Basis = sf.Basis;
                                                    cda.Source.HMI = sf.HMI;
                                                    cda.Source.Config = sf.Config;
                                                    cda.Source.Images = sf.Images;
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                        }

                        // Lists every assignment per device, so several article numbers sharing
                        // one folder each appear on their own line.
                        txt.Text = txt.Text + Environment.NewLine + "Die folgenden Artikelnummern sind gefunden:" + Environment.NewLine;

                        if (l1.Count != 0)
                        {
                            txt.Text = txt.Text + Environment.NewLine + "MR_EXPERT:" + Environment.NewLine;
                            foreach (DeviceAssignment cda in l1)
                            {
                                txt.Text = txt.Text + cda.MatNr + ": Source folder - " + cda.Source.Name + Environment.NewLine;
                            }
                        }

                        if (l2.Count != 0)
                        {
                            txt.Text = txt.Text + Environment.NewLine + "SELVENIA:" + Environment.NewLine;
                            foreach (DeviceAssignment cda in l2)
                            {
                                txt.Text = txt.Text + cda.MatNr + ": Source folder - " + cda.Source.Name + Environment.NewLine;
                            }
                        }
                    }
                }
                else
                {
                    DeviceAssignmentList = null;
                }

            }
            else
            {
                // Without the XML file no assignments exist, and AllExistedSources was already
                // reset to null at the start.
                DeviceAssignmentList = null;
            }
        }

        /// <summary>
        /// Finds every element with the device's tag name anywhere in the document and reads each
        /// of its children as one entry. For example,
        /// &lt;MR_EXPERT&gt;&lt;Entry&gt;&lt;MaterialNumber&gt;123&lt;/MaterialNumber&gt;&lt;SourceFilesFolder&gt;F1&lt;/SourceFilesFolder&gt;&lt;/Entry&gt;&lt;/MR_EXPERT&gt;
        /// yields MatNr "123" and folder "F1". Returns an empty list, not null, when nothing
        /// matches.
        /// </summary>
        private List<DeviceAssignment> GetDeviceAssignmentListAccordingToDevice(XmlDocument doc, string device)
        {
            List<DeviceAssignment> devAssignments = new List<DeviceAssignment>();

            XmlNodeList elemList = doc.GetElementsByTagName(device);
            if (elemList != null)
            {
                foreach (XmlNode lNode in elemList)
                {
                    foreach (XmlNode cNode in lNode.ChildNodes)
                    {
                        // Entries with a third child, such as a comment, or with only one of the
                        // two fields are skipped.
                        if (cNode.ChildNodes.Count == 2)
                        {
                            string matNr_tmp = "";
                            string srcFolder_tmp = "";
                            foreach (XmlNode d_Node in cNode.ChildNodes)
                            {
                                // InnerXml keeps entity escaping, so "&amp;" stays literal rather
                                // than being decoded to "&".
                                if (d_Node.NodeType == XmlNodeType.Element && d_Node.Name == "MaterialNumber" && d_Node.ChildNodes.Count == 1)
                                    matNr_tmp = d_Node.InnerXml.Trim();
                                // The one-child test skips empty elements and ones with mixed
                                // content. If both children have the same name, the later one wins
                                // and the other field stays empty.
                                if (d_Node.NodeType == XmlNodeType.Element && d_Node.Name == "SourceFilesFolder" && d_Node.ChildNodes.Count == 1)
                                    srcFolder_tmp = d_Node.InnerXml.Trim();
                            }

                            // Both fields must be non-empty after trimming; otherwise the entry is
                            // dropped without any message.
                            if(matNr_tmp != "" && srcFolder_tmp != "")
                            {
                                // DevName is the device tag itself, and any tag other than
                                // "MR_EXPERT" maps to the MR_ULT id.
                                DeviceAssignment devAss = new DeviceAssignment(lNode.Name, matNr_tmp, srcFolder_tmp, (device == "MR_EXPERT" ? (int)DEVICES_ID.MR_EXP : (int)DEVICES_ID.MR_ULT));

                                devAssignments.Add(devAss);
                            }
                        }
                    }
                }
            }

            return devAssignments;
        }
    }

    /// <summary>
    /// One folder's content. Each instance creates its own fresh handlers. For the copy inside a
    /// DeviceAssignment, the loader replaces these with the shared ones when it runs with a
    /// TextBox.
    /// </summary>
    public class SourceFolderData
    {
        public string Name;
        public int devID;

        public HexFilePic32Handler HMI;
        public HexFilePic18Handler Basis;
        public ConfigFileHandler Config;
        public Images Images;

        public SourceFolderData(string Name, int devID)
        {
            this.Name = Name;
            this.devID = devID;
            this.HMI = new HexFilePic32Handler(null, "HMI");
            this.Basis = new HexFilePic18Handler(null);
            this.Config = new ConfigFileHandler();
            this.Images = new Images();
        }
    }

    /// <summary>
    /// Only the name and device key, used by the loader to find distinct folders without creating
    /// handlers.
    /// </summary>
    public class SourceFolderAssignment
    {
        public string Name;
        public int devID;

        public SourceFolderAssignment(string Name, int devID)
        {
            this.Name = Name;
            this.devID = devID;
        }
    }

    /// <summary>
    /// One material number of one device.
    /// </summary>
    public class DeviceAssignment
    {
        public string DevName;
        public string MatNr;

        public SourceFolderData Source;

        public DeviceAssignment(string DevName, string MatNr, string SourceFolderName, int devID)
        {
            this.DevName = DevName;
            this.MatNr = MatNr;

            // Starts with its own empty handlers until the loader links it to a loaded folder of
            // the same name and devID.
            Source = new SourceFolderData(SourceFolderName, devID);
        }
    }
}

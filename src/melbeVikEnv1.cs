/*
 * Keeps a list of named environments, each holding a data folder and a flag for the current one,
 * and saves it to or loads it from an XML file with XmlSerializer. The list stays sorted by name
 * on every Add, and Add refuses a second entry with the same name and folder, so indices taken
 * before an Add may point to another entry afterwards. Reading the current index has side effects.
 * It creates a default entry when the list is empty and flags the first entry when none is
 * flagged, so callers always get a valid current environment.
 */
using System;
using System.Collections.Generic;

using System.IO;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Collections;

using MigraDoc.DocumentObjectModel;

namespace aldenor.DGM
{
    /// <summary>
    /// Klasse für die Verwaltung einer Umgebung
    /// </summary>
    public class CL_melbeVik_EnvItem
    {
        /// <summary>
        /// Name, folder and current flag are the only values XmlSerializer writes for an item,
        /// through the matching public properties.
        /// </summary>
        private string m_csName;
        private string m_csPath;
        private bool m_bAktuell;

        /// <summary>
        /// Erzeugt ein Objekt der Klasse CL_melbeVik_EnvItem und initialisiert alle Felder
        /// </summary>
        /// <returns>-</returns>
        ///
        public CL_melbeVik_EnvItem()
        {
            m_csName = "*NN*";
            m_csPath = @"C:\melbeVik\Data";
            // The preferred folder is used only if it exists on this machine; otherwise the item
            // starts with the user's local application data folder.
            if (!PathExist)
                m_csPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

            m_bAktuell = false;
        }

        /// <summary>
        /// Erzeugt eine Kopie der übergebenen Umgebung
        /// </summary>
        /// <returns>-</returns>
        ///
        public CL_melbeVik_EnvItem(CL_melbeVik_EnvItem clEnv)
        {
            // Reading clEnv.Path gives the local application data folder for a missing folder,
            // so the copy holds that folder while clEnv keeps its own.
            m_csName = clEnv.Name;
            m_csPath = clEnv.Path;
            m_bAktuell = clEnv.IsActual;
        }

        /// <summary>
        /// Name der Umgebung
        /// </summary>
        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        /// <summary>
        /// Verzeichnis der Umgebung
        /// </summary>
        public string Path
        {
            get
            {
                // The getter returns the fallback folder whenever the stored folder does not
                // exist, but keeps the stored value, so CreatePath still uses the value that was set.
                if (!PathExist)
                    return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

                return m_csPath;
            }
            set { m_csPath = value; }
        }

        /// <summary>
        /// Kennzeichen für die aktuelle Umgebung
        /// </summary>
        public bool IsActual
        {
            get { return m_bAktuell; }
            set { m_bAktuell = value; }
        }

        public bool PathExist
        {
            // This reads the stored field directly, so it reports the folder as set, without the
            // fallback the Path getter applies.
            get { return System.IO.Directory.Exists(m_csPath); }
        }

        public bool CreatePath()
        {
            bool bRetValue;
            // CreatePath returns true when the folder already existed or was created. Exceptions
            // from CreateDirectory, such as an invalid path or missing rights, reach the caller.
            bRetValue = System.IO.Directory.Exists(m_csPath);
            if (!bRetValue)
            {
                System.IO.Directory.CreateDirectory(m_csPath);
                bRetValue = System.IO.Directory.Exists(m_csPath);
            }
            return bRetValue;
        }
    }

    /// <summary>
    /// Vergleicher für die Sortierung der Umgebungen
    /// </summary>
    internal class CL_melbeVik_Enviroment_Comparer : IComparer<CL_melbeVik_EnvItem>
    {
        /// <summary>
        /// Vergleicher der Elemente einer Liste/Collection
        /// </summary>
        /// <param name="clStyle1">erstes Vergleichselement</param>
        /// <param name="clStyle2">zweites Vergleichselement</param>
        /// <returns>Vergleichsresult -1, 0, +1</returns>
        /// <remarks>
        /// <para>
        /// -1 -> clStyle1 < clStyle2
        ///  0 -> clStyle1 == clStyle2
        ///  1 -> clStyle1 > clStyle2
        /// </para>
        /// </remarks>
        public int Compare(CL_melbeVik_EnvItem clStyle1, CL_melbeVik_EnvItem clStyle2)
        {
            // String.CompareTo compares by the current culture, so the sort order can change with
            // the machine's culture; a null name throws here.
            return clStyle1.Name.CompareTo(clStyle2.Name);
        }

    }

    /// <summary>
    /// Enthält die Definitionen aller Umgebungen
    /// </summary>
    [XmlInclude(typeof(CL_melbeVik_EnvItem))]
    public class CL_melbeVik_Enviroment
    {
        #region Felder

        List<CL_melbeVik_EnvItem> m_alDefEnvs;
        #endregion
        #region öffentliche Methoden

        /// <summary>
        /// Erzeugt ein Objekt der Klasse CL_melbeVik_Enviroment und initialisiert alle Felder
        /// </summary>
        /// <returns>-</returns>
        ///
        public CL_melbeVik_Enviroment()
        {
            m_alDefEnvs = new List<CL_melbeVik_EnvItem>();
        }


        /// <summary>
        /// The copy has its own list, but the items are the same objects, so changing an item
        /// through the copy also changes it here. Add may drop entries whose name and folder match
        /// and re-sorts by name.
        /// </summary>
        public CL_melbeVik_Enviroment Clone()
        {
            CL_melbeVik_Enviroment rueckgabeWert = new CL_melbeVik_Enviroment();
            for (int i = 0; i < m_alDefEnvs.Count; i++)
                rueckgabeWert.Add(this[i]);

            return rueckgabeWert;
        }

        /// <summary>
        /// Index der aktuellen Umgebung
        /// </summary>
        public int IndexActEnviroment
        {
            get
            {
                // Reading this property on an empty list adds a default item flagged as current,
                // so Count becomes 1 as a side effect.
                if (m_alDefEnvs.Count == 0)
                {
                    CL_melbeVik_EnvItem item = new CL_melbeVik_EnvItem();
                    item.IsActual = true;
                    m_alDefEnvs.Add(item);
                    return 0;
                }
                else
                {
                    for (int i = 0; i < m_alDefEnvs.Count; i++)
                    {
                        // The first flagged item wins if more than one is flagged.
                        if (this[i].IsActual)
                            return i;
                    }
                    // If no item is flagged, the first item becomes current, and the flag is set
                    // on the stored item.
                    this[0].IsActual = true;
                    return 0;
                }
            }
        }

        /// <summary>
        /// aktuelle Umgebung
        /// </summary>
        public CL_melbeVik_EnvItem ActEnviroment
        {
            get { return this[IndexActEnviroment]; }
        }

        /// <summary>
        /// alle Umgebungen
        /// </summary>
        [XmlElement("Enviroments")]
        public List<CL_melbeVik_EnvItem> Enviroments
        {
            // The setter, used by XmlSerializer when loading, takes the list as given, without
            // sorting or removing duplicates.
            get { return m_alDefEnvs; }
            set { m_alDefEnvs = value; }
        }

        /// <summary>
        /// Umgebung am Index
        /// </summary>
        [XmlIgnore]
        public CL_melbeVik_EnvItem this[int nIndex]
        {
            get
            {
                // Out-of-range reads give null instead of throwing. The setter relies on this to
                // throw IndexOutOfRangeException.
                if (nIndex < 0 || nIndex >= m_alDefEnvs.Count)
                    return null;
                else
                    return m_alDefEnvs[nIndex];
            }
            set
            {
                if (this[nIndex] != null)
                    m_alDefEnvs[nIndex] = value;
                else
                    throw new IndexOutOfRangeException("Es existiert keine Umgebung mit Index=" + nIndex.ToString(), null);
            }
        }

        /// <summary>
        /// Anzahl der enthaltenen Umgebungen
        /// </summary>
        public int Count
        {
            get { return m_alDefEnvs.Count; }
        }

        /// <summary>
        /// Hinzufügen einer Umgebung
        /// </summary>
        public int Add(CL_melbeVik_EnvItem clNewEnv)
        {
            int nIndex;
            nIndex = IndexOf(clNewEnv);
            // A match on both name and folder returns the existing index, and clNewEnv is not
            // added.
            if (nIndex >= 0)
                return nIndex;

            m_alDefEnvs.Add(clNewEnv);
            // The re-sort moves entries whose names sort after the new one up by one. Example: for
            // "A","C", adding "B" returns 1 and moves "C" to index 2.
            m_alDefEnvs.Sort(new CL_melbeVik_Enviroment_Comparer());
            return m_alDefEnvs.IndexOf(clNewEnv);
        }

        /// <summary>
        /// Entfernen einer Umgebung
        /// </summary>
        public void RemoveAt(int nIndex)
        {
            m_alDefEnvs.RemoveAt(nIndex);
        }

        /// <summary>
        /// Finde den Index der übrgebenen Umgebung
        /// </summary>
        /// <param name="clEnv">Parameter</param>
        /// <remarks>-</remarks>
        public int IndexOf(CL_melbeVik_EnvItem clEnv)
        {
            for (int i = 0; i < m_alDefEnvs.Count; i++)
            {
                // Both sides go through the Path getter. Two items with the same name whose
                // folders are both missing compare equal, since both read as the local application
                // data folder.
                if (this[i].Name.Equals(clEnv.Name) && this[i].Path.Equals(clEnv.Path))
                    return i;
            }
            return -1;
        }

        public int SetAktuell(int nIndex)
        {
            // Reading IndexActEnviroment may first create or flag an entry, so nActual is always
            // valid when the list was empty.
            int nActual = IndexActEnviroment;
            // An invalid nIndex leaves the flags unchanged and returns the current index, so the
            // caller can compare the result with nIndex.
            if (this[nIndex] == null || nActual == nIndex)
                return IndexActEnviroment;
            // Only the flag at the first flagged index is cleared before the new one is set.
            this[nActual].IsActual = false;
            this[nIndex].IsActual = true;
            return nIndex;

        }
        /// <summary>
        /// Speichert die Umgebungen als XML-Datei
        /// </summary>
        /// <param name="csFileName">Dateiname</param>
        public void Serialize(string csFileName)
        {

            // A null or empty name writes nothing and reports nothing.
            if (csFileName == null || csFileName.Length <= 0)
                return;
            // Serialize 
            TextWriter writer = null;
            try
            {
                writer = new StreamWriter(csFileName);
                // Only public read/write properties are written, here Enviroments with each item's
                // Name, Path and IsActual. The Path getter runs during writing, so missing folders
                // are saved as the fallback folder.
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(writer, this);
            }
            catch (Exception exec)
            {
                // Write failures end here, so the caller gets no exception and no result that
                // shows whether the file was written.
                string sMessage = exec.Message;
                if (exec.InnerException != null)
                    sMessage = exec.InnerException.Message;
            }
            finally
            {
                // The finally block closes the writer even when serialization throws, so a failed
                // write still releases the file.
                if (writer != null)
                    writer.Close();
            }
        }

        static public CL_melbeVik_Enviroment Deserialize(string csFilename)
        {
            // Every failure path returns null, so callers must check for null before use.
            if (string.IsNullOrEmpty(csFilename))
                return null;

            if (!File.Exists(csFilename))
                return null;

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(CL_melbeVik_Enviroment));
                FileStream fs = new FileStream(csFilename, FileMode.Open, FileAccess.Read);
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // A file that contains a DTD makes the reader throw, which the inner catch
                    // turns into a null result.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    CL_melbeVik_Enviroment rueckgabeWert = (CL_melbeVik_Enviroment)xs.Deserialize(XmlReader.Create(fs, settings));
                    fs.Close();
                    return rueckgabeWert;
                }
                catch (Exception exec)
                {
                    string sMessage = exec.Message;
                    if (exec.InnerException != null)
                        sMessage = exec.InnerException.Message;
                    // On a parse failure the stream is closed before returning null. On success it
                    // is closed just before the return.
                    if (fs != null)
                        fs.Close();

                    return null;
                }
            }
            catch (Exception exec)
            {
                // The outer catch handles failures building the serializer or opening the file,
                // such as a file locked by another process.
                string sMessage = exec.Message;
                if (exec.InnerException != null)
                    sMessage = exec.InnerException.Message;

                return null;
            }
        }

        #endregion
    }
}

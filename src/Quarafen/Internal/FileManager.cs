/*
 * Caches downloaded ad videos as .mp4 files in a Quarafen folder under Unity's persistent data
 * path, with a static map from ad ID to file. Initialize must run first: it sets the folder path
 * and deletes every file already in the folder, so only files written in this session can be
 * found. WriteAdToFile records each file it writes, so GetFileLocation can return the file's full
 * path and DeleteAdFromDisk can remove both the file and its map entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Quarafen.Internal {
    public class FileManager : MonoBehaviour {
        private const string QUARAFEN_SUBDIRECTORY = "Quarafen";
        /// <summary>
        /// Null until Initialize runs, and GetFilePathFromAdId builds every path from it.
        /// </summary>
        private static string _persistentDataDirectoryPath = null;
        /// <summary>
        /// Static, so entries last as long as the process, not just one scene.
        /// </summary>
        private static Dictionary<string, FileInfo> adIdsToFiles = new Dictionary<string, FileInfo>();

        /// <summary>
        /// Returns the full path of the written file. On any exception it passes the message to
        /// errorCallback and returns null, and the map is not updated. FileMode.Create overwrites a
        /// file that already has the same path.
        /// </summary>
        public static string WriteAdToFile(string md5, byte[] bytes, Action<string> errorCallback) {
            try {
                string filePath = GetFilePathFromAdId(md5);
                QuarafenLogger.LogInternalInfo("Writing ad to file at: " + filePath);
                using (var fs = new FileStream(filePath, FileMode.Create)) {
                    fs.Write(bytes, 0, bytes.Length);
                }
                FileInfo newFile = new FileInfo(filePath);
                // A repeated md5 replaces the entry for the file just written.
                adIdsToFiles[md5] = newFile;
                return newFile.FullName;
            }
            catch (Exception e) {
                errorCallback(e.Message);
                return null;
            }
        }

        public static void Initialize() {
            _persistentDataDirectoryPath = Application.persistentDataPath + "/" + QUARAFEN_SUBDIRECTORY;
            // CreateDirectory also succeeds when the folder already exists and returns its
            // DirectoryInfo either way.
            DirectoryInfo di = Directory.CreateDirectory(_persistentDataDirectoryPath);
            // Delete files from prior sessions on initialization.
            // Loading the same ad more than once is awkward.
            foreach (FileInfo file in di.GetFiles()) {
                QuarafenLogger.LogInternalInfo("Deleting cached file: " + file.FullName);
                file.Delete();
            }
        }

        /// <summary>
        /// The adId must be in the map, because the indexer reads it before anything is deleted.
        /// </summary>
        public static void DeleteAdFromDisk(string adId) {
            string adFilePath = adIdsToFiles[adId].FullName;
            QuarafenLogger.LogInternalInfo("Deleting file: " + adFilePath);
            File.Delete(adFilePath);
            adIdsToFiles.Remove(adId);
        }

        /// <summary>
        /// Returns null for an md5 with no file written in this session.
        /// </summary>
        public static string GetFileLocation(string md5) {
            return adIdsToFiles.ContainsKey(md5) ? adIdsToFiles[md5].FullName : null;
        }

        private static string GetFilePathFromAdId(string adId) {
            // Example: ID "a-b-c" becomes "<persistentDataPath>/Quarafen/a_b_c.mp4".
            return string.Format("{0}/{1}.mp4", _persistentDataDirectoryPath, adId.Replace('-', '_'));
        }
    }   
}

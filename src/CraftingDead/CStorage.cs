/*
 * Stores and loads a game's world, player, NPC, chunk and POI data as JSON files, and keeps a
 * buffered text log. Save-mode paths come from the current world folder under the persistent data
 * path's Saves folder, and map-mode paths are rebuilt per call from a world name under the Maps
 * folder. Writes and some chunk reads are queued on the thread controller as callbacks, while the
 * world, player, NPC and most chunk loads read the file synchronously. A static rename flag is
 * shared with the queued callbacks so that work queued before a world folder is renamed is sent to
 * the new folder.
 */
using System;
using System.Collections.Generic;
using SolvoTix;
using System.IO;
using System.Threading;
using UnityEngine;

namespace CraftingDead
{
    public class CStorage
    {
        /// <summary>
        /// Describes one listed world, with the last write time of its world file; isSave is true
        /// for entries from the Saves folder and false for entries from the Maps folder.
        /// </summary>
        public struct SFileInfo
        {
            public string name;
            public DateTime lastModified;
            public bool isSave;

            public SFileInfo(string pName, DateTime pLastModified, bool pIsSave = true)
            {
                name = pName;
                lastModified = pLastModified;
                isSave = pIsSave;
            }
        }

        /// <summary>
        /// Arguments boxed into the object parameter of jsonReadChunkCallback; action receives the
        /// raw file text.
        /// </summary>
        private struct JsonLoadChunkArgsByName
        {
            public string fileName;
            public Action<string> action;
        }

        /// <summary>
        /// Arguments for jsonReadChunkByPositionCallback; the file path is built only when the
        /// callback runs, from the world folder current at that time.
        /// </summary>
        private struct JsonLoadChunkArgsByPosition
        {
            public CPosition3 position;
            public Action<string> action;
        }

        /// <summary>
        /// Arguments for jsonSaveCallback. Only a reference to the data is kept, and it is turned
        /// into JSON when the callback runs, not when the save is queued.
        /// </summary>
        private struct JsonSaveArgs
        {
            public JsonSerializableBase data;
            public string fileName;
        }

        /// <summary>
        /// Empty means the default Maps folder; see mapFolderName.
        /// </summary>
        private static string _mapFolderName = string.Empty;

        /// <summary>
        /// Save-mode folder path ending in a slash, set by SetWorldName; the world, player and NPC
        /// paths below are this plus a fixed file name.
        /// </summary>
        public string actualWorldFolderName;
        private string actualWorldFileName;
        private string actualPlayerFileName;
        private string actualNpcFileName;
        /// <summary>
        /// Static because the callback fields below are lambdas in field initializers, which cannot
        /// reach instance members; they read this flag and reach the storage object through the
        /// singleton.
        /// </summary>
        private static bool worldRenamed;

        private CThreadController threadManager;

        public const string savePOIResourcesFolderName = "POIData/";

        /// <summary>
        /// Runs on the thread controller. While a rename is in progress the queued path is
        /// rewritten into the current world folder, and File.CreateText creates or overwrites the
        /// file. The folder must already exist for the write to succeed.
        /// </summary>
        private readonly WaitCallback jsonSaveCallback = args =>
        {
            JsonSaveArgs jsonSaveArgs = (JsonSaveArgs)args;
            if (worldRenamed)
            {
                jsonSaveArgs.fileName = CSingleton<CCraftingDead>.Instance.storage.GetNewSaveFile(jsonSaveArgs.fileName);
            }
            using (StreamWriter streamWriter = File.CreateText(jsonSaveArgs.fileName))
            {
                streamWriter.Write(JsonUtility.ToJson(jsonSaveArgs.data));
            }
        };

        /// <summary>
        /// Reads a chunk file named when it was queued, applying the same rename redirect as saves.
        /// Any failure, including a missing file, is caught and only a warning is logged, so the
        /// action is not called.
        /// </summary>
        private readonly WaitCallback jsonReadChunkCallback = args =>
        {
            JsonLoadChunkArgsByName jsonLoadChunkArgs = (JsonLoadChunkArgsByName)args;
            if (worldRenamed)
            {
                jsonLoadChunkArgs.fileName = CSingleton<CCraftingDead>.Instance.storage.GetNewSaveFile(jsonLoadChunkArgs.fileName);
            }
            try
            {
                using (StreamReader streamReader = File.OpenText(jsonLoadChunkArgs.fileName))
                {
                    jsonLoadChunkArgs.action(streamReader.ReadToEnd());
                }
            }
            catch
            {
                CDebug.LogWarning("Chunk " + jsonLoadChunkArgs.fileName + " se nenacetl z disku");
            }
        };

        /// <summary>
        /// Resolves the path from the position at run time and skips absent files without a
        /// warning; read or action errors are caught and logged as a warning.
        /// </summary>
        private readonly WaitCallback jsonReadChunkByPositionCallback = args =>
        {
            JsonLoadChunkArgsByPosition jsonLoadChunkArgs = (JsonLoadChunkArgsByPosition)args;
            string fileName = CSingleton<CCraftingDead>.Instance.storage.GetChunkFullFileName(jsonLoadChunkArgs.position);
            if (File.Exists(fileName))
            {
                try
                {
                    using (StreamReader streamReader = File.OpenText(fileName))
                    {
                        jsonLoadChunkArgs.action(streamReader.ReadToEnd());
                    }
                }
                catch
                {
                    CDebug.LogWarning("Chunk " + jsonLoadChunkArgs.position + " se nenacetl z disku");
                }
            }
        };

        /// <summary>
        /// Queued by SetNewWorldName after the folder move, so the redirect stays on until the
        /// controller runs this callback.
        /// </summary>
        private readonly WaitCallback renamedFinished = args =>
        {
            worldRenamed = false;
        };

        /// <summary>
        /// Capacity is above the 500 entry flush threshold in Log, so the list should not need to
        /// grow between flushes.
        /// </summary>
        private List<string> logs = new List<string>(520);

        public CStorage(CThreadController pThreadManager)
        {
            threadManager = pThreadManager;
        }

        /// <summary>
        /// Buffers a line in memory; the 501st buffered line triggers a flush, so the file is
        /// written in batches rather than per call.
        /// </summary>
        public void Log(string text)
        {
            logs.Add(text);
            if (logs.Count > 500)
            {
                WriteLogsToFile();
            }
        }

        /// <summary>
        /// Log file sits inside the current world folder, so logs go to whichever world was last
        /// set by SetWorldName.
        /// </summary>
        public string logFilePath
        {
            get { return actualWorldFolderName + "log.txt"; }
        }

        /// <summary>
        /// Appends all buffered lines and then clears the buffer. If opening or writing fails, the
        /// exception is swallowed before Clear runs, so the lines stay buffered and the next flush
        /// tries again.
        /// </summary>
        public void WriteLogsToFile()
        {
            int count = logs.Count;
            if (count == 0)
            {
                return;
            }
            try
            {
                using (StreamWriter sw = File.AppendText(logFilePath))
                {
                    for (int i = 0; i < count; i++)
                    {
                        sw.WriteLine(logs[i]);
                    }
                }
                logs.Clear();
            }
            catch
            {
                //ignored
            }
        }

        public static string saveFolderName
        {
            get { return Application.persistentDataPath + "/Saves"; }
        }

        /// <summary>
        /// Getter falls back to the persistent data path's Maps folder whenever the stored value is
        /// empty, so assigning an empty string restores the default.
        /// </summary>
        public static string mapFolderName
        {
            get
            {
                if (_mapFolderName == string.Empty)
                {
                    return Application.persistentDataPath + "/Maps";
                }
                return _mapFolderName;
            }
            set { _mapFolderName = value; }
        }

        /// <summary>
        /// Points into the project's Resources folder under the application data path, the folder
        /// LoadPoi reads through Resources with savePOIResourcesFolderName.
        /// </summary>
        public static string savePOIFolderName
        {
            get { return Application.dataPath + "/Resources/POIData/"; }
        }

        /// <summary>
        /// Must be called before any save-mode save or load, since the world, player, NPC and chunk
        /// paths are derived from the folder set here.
        /// </summary>
        public void SetWorldName(string pWorldName)
        {
            string oldFolderName = actualWorldFolderName;
            actualWorldFolderName = saveFolderName + "/" + pWorldName + "/";
            actualWorldFileName = actualWorldFolderName + "world";
            actualPlayerFileName = actualWorldFolderName + "player";
            actualNpcFileName = actualWorldFolderName + "NPC";
            // Saves queued before a rename still move into the renamed world while it is named again.
            worldRenamed = worldRenamed && oldFolderName == actualWorldFolderName;
        }

        /// <summary>
        /// Keeps only the part after the last slash and puts it in the current world folder.
        /// Example: old path Saves/Old/chunk_1,2,3 with current folder Saves/New/ gives
        /// Saves/New/chunk_1,2,3. A name without a slash gives LastIndexOf of -1, so the whole
        /// string is kept.
        /// </summary>
        public string GetNewSaveFile(string oldFile)
        {
            return actualWorldFolderName + oldFile.Substring(oldFile.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Renames the current world on disk: paths switch to the new name, the folder is moved,
        /// and the redirect flag stays set until renamedFinished runs on the thread controller.
        /// </summary>
        public void SetNewWorldName(string pWorldName)
        {
            string oldFolderName = actualWorldFolderName;
            SetWorldName(pWorldName);
            // Set after SetWorldName, which clears it for another folder.
            worldRenamed = true;
            // Same folder means nothing to move, so the flag is cleared at once and no finish
            // callback is queued.
            if (oldFolderName == actualWorldFolderName)
            {
                worldRenamed = false;
                return;
            }
            Directory.Move(oldFolderName, actualWorldFolderName);
            threadManager.InvokeAsync(renamedFinished, null);
        }

        /// <summary>
        /// Builds the list shown for loading. Save folders come first, then map folders whose name
        /// is not already listed, so a save hides a map with the same name.
        /// </summary>
        public static List<SFileInfo> GetSavedWorlds()
        {
            List<SFileInfo> worldNames = new List<SFileInfo>();
            DirectoryInfo saveDir;
            string[] dirs;
            if (Directory.Exists(saveFolderName))
            {
                dirs = Directory.GetDirectories(saveFolderName);
                foreach (string str in dirs)
                {
                    // The ok marker is written by OnWorldGenerated; a save folder without it is
                    // deleted recursively here.
                    if (File.Exists(str + "/ok"))
                    {
                        saveDir = new DirectoryInfo(str);
                        try
                        {
                            // A missing world file makes GetFiles return an empty array, so
                            // indexing it throws; the catch then logs how many chunk, player and
                            // NPC files the folder still has, and the world is left out of the
                            // list.
                            worldNames.Add(new SFileInfo(saveDir.Name, saveDir.GetFiles("world")[0].LastWriteTime));
                        }
                        catch
                        {
                            Debug.LogError("Save " + saveDir.Name + " je pozkozen, pocet chunkov: " +
                                           saveDir.GetFiles("chunk_*").Length + ", hrac je ulozeny: " +
                                           (saveDir.GetFiles("player").Length == 1) + ", NPC su ulozene: " +
                                           (saveDir.GetFiles("NPC").Length == 1));
                        }
                    }
                    else
                    {
                        Directory.Delete(str, true);
                    }
                }
            }
            if (Directory.Exists(mapFolderName))
            {
                dirs = Directory.GetDirectories(mapFolderName);
                foreach (string str in dirs)
                {
                    if (File.Exists(str + "/ok"))
                    {
                        saveDir = new DirectoryInfo(str);
                        bool found = false;
                        // Compares against every collected name, including map names added earlier
                        // in this loop.
                        for (int i = 0; i < worldNames.Count; i++)
                        {
                            if (worldNames[i].name.Equals(saveDir.Name))
                            {
                                found = true;
                            }
                        }
                        if (found == false)
                        {
                            try
                            {
                                worldNames.Add(new SFileInfo(saveDir.Name, saveDir.GetFiles("world")[0].LastWriteTime, false));
                            }
                            catch (Exception e)
                            {
                                Debug.LogWarning("CStorage: Mapa je pozkozena: " + e.Message);
                            }
                        }
                    }
                    else
                    {
                        // Map folders without the ok marker are deleted the same way as save
                        // folders.
                        Directory.Delete(str, true);
                    }
                }
            }
            return worldNames;
        }

        /// <summary>
        /// Checks only that the folder exists, not that it has the ok marker or a world file.
        /// </summary>
        public static bool WorldExistOnDisk(string pName, bool isSave = true)
        {
            if (isSave)
            {
                return Directory.Exists(GetWorldFolderName(pName));
            }
            return Directory.Exists(GetMapFolderName(pName));
        }

        private static string GetWorldFolderName(string pWorldName)
        {
            return saveFolderName + "/" + pWorldName + "/";
        }

        private static string GetMapFolderName(string pWorldName)
        {
            return mapFolderName + "/" + pWorldName + "/";
        }

        /// <summary>
        /// Passes the prefix chunk_ and the x, y and z coordinates, separated by commas, to the
        /// string builder. IsChunkInDisk, LoadChunkFromMap and the map branch of SaveChunk rely on
        /// this name matching the one in GetChunkFullFileName.
        /// </summary>
        private static string GetChunkFileName(CPosition3 pChunkLocation)
        {
            return CStringBuilder.Instance.ToString(
                new object[]
                {"chunk_", pChunkLocation.x, ",", pChunkLocation.y, ",", pChunkLocation.z});
        }

        /// <summary>
        /// Same name as GetChunkFileName, prefixed with the current world folder, so it only gives
        /// save-mode paths.
        /// </summary>
        private string GetChunkFullFileName(CPosition3 pChunkLocation)
        {
            return CStringBuilder.Instance.ToString(
                new object[]
                {
                    actualWorldFolderName, "chunk_", pChunkLocation.x, ",",
                    pChunkLocation.y, ",", pChunkLocation.z
                });
        }

        /// <summary>
        /// Only IOException is caught and logged; other exceptions from Directory.Delete, such as a
        /// missing folder or denied access, reach the caller.
        /// </summary>
        public static void DeleteSave(string pWorldName, bool isSave = true)
        {
            string worldFolder;
            if (isSave)
            {
                worldFolder = GetWorldFolderName(pWorldName);
            }
            else
            {
                worldFolder = GetMapFolderName(pWorldName);
            }
            try
            {
                Directory.Delete(worldFolder, true);
                CDebug.Log("Removed " + pWorldName);
            }
            catch (IOException e)
            {
                CDebug.LogError("Cannot remove " + pWorldName + " (" + e.Message + ")");
            }
        }

        /// <summary>
        /// Deletes every folder under Saves, whether or not it has the ok marker, and leaves Maps
        /// untouched. Directory.GetDirectories throws if the Saves folder does not exist.
        /// </summary>
        public static void DeleteAllSaves()
        {
            string[] worldFolders = Directory.GetDirectories(saveFolderName);
            foreach (string str in worldFolders)
            {
                Directory.Delete(str, true);
                CDebug.Log("Removed " + str);
            }
        }

        /// <summary>
        /// Queues the world, player and NPC writes in that order, then flushes the log buffer
        /// synchronously, so the log may reach disk before the queued JSON files do.
        /// </summary>
        public void SaveGame()
        {
            CWorld world = CSingleton<CInGameController>.Instance.world;
            SaveWorld(world);
            SavePlayer(world.worldName);
            SaveNPCs(world.worldName);

            WriteLogsToFile();
        }

        /// <summary>
        /// In save mode the world name is not used for the path; the file goes to the folder set by
        /// SetWorldName.
        /// </summary>
        public void SaveWorld(CWorld pWorld, bool isSave = true)
        {
            CSerializedWorld worldData = pWorld.Save();
            string worldFile;
            if (isSave)
            {
                worldFile = actualWorldFileName;
            }
            else
            {
                worldFile = GetMapFolderName(pWorld.worldName) + "world";
            }
            SaveJsonData(worldFile, worldData);
        }

        /// <summary>
        /// In save mode pWorldName is ignored and the current world folder is created.
        /// </summary>
        public void CreateWorldFolder(string pWorldName, bool isSave = true)
        {
            string worldFolder;
            if (isSave)
            {
                worldFolder = actualWorldFolderName;
            }
            else
            {
                worldFolder = GetMapFolderName(pWorldName);
            }

            if (Directory.Exists(worldFolder) == false)
            {
                Directory.CreateDirectory(worldFolder);
            }
        }

        public void CheckMapFolder()
        {
            if (Directory.Exists(mapFolderName) == false)
            {
                Directory.CreateDirectory(mapFolderName);
            }
        }

        /// <summary>
        /// Writes the empty ok marker that GetSavedWorlds requires; Dispose closes the handle so
        /// the file is not left open. A folder that never gets this marker is deleted the next time
        /// worlds are listed.
        /// </summary>
        public void OnWorldGenerated(string pWorldName, bool isSave = true)
        {
            string okFile;
            if (isSave)
            {
                okFile = actualWorldFolderName + "ok";
            }
            else
            {
                okFile = GetMapFolderName(pWorldName) + "ok";
            }
            File.Create(okFile).Dispose();
        }

        /// <summary>
        /// An absent world file does nothing, with no error. A file that cannot be read or parsed
        /// yields null, which makes the game scene reload instead of loading.
        /// </summary>
        public void LoadWorld(string pWorldName, bool isSave = true)
        {
            string worldFile;
            if (isSave)
            {
                worldFile = actualWorldFileName;
            }
            else
            {
                worldFile = GetMapFolderName(pWorldName) + "world";
            }
            if (File.Exists(worldFile))
            {
                CSerializedWorld loadData = LoadJsonData<CSerializedWorld>(worldFile);
                if (loadData == null)
                {
                    Debug.LogError("Can not load player, attempting to restart...");
                    CSingleton<CCraftingDead>.Instance.LoadGameScene();
                    return;
                }
                
                CInGameController instance = CSingleton<CInGameController>.Instance;
                // Game mode is applied before the world data and the day cycle state are loaded.
                instance.OnGameLoaded(loadData.gameMode);
                instance.world.Load(pWorldName, loadData);
                instance.dayController.Init(loadData.seconds, loadData.isDay, loadData.dayCount);
            }
        }

        /// <summary>
        /// Takes the player data from the player manager right away, while the file write itself is
        /// queued on the thread controller.
        /// </summary>
        public void SavePlayer(string pWorldName, bool isSave = true)
        {
            string playerFile;
            if (isSave)
            {
                playerFile = actualPlayerFileName;
            }
            else
            {
                playerFile = GetMapFolderName(pWorldName) + "player";
            }
            CSerializedPlayer playerData = CSingleton<CInGameController>.Instance.playerManager.Save();
            SaveJsonData(playerFile, playerData);
        }

        /// <summary>
        /// Same flow as LoadWorld: absent file is skipped, unreadable or unparsable data reloads
        /// the game scene.
        /// </summary>
        public void LoadPlayer(string pWorldName, bool isSave = true)
        {
            string playerFile;
            if (isSave)
            {
                playerFile = actualPlayerFileName;
            }
            else
            {
                playerFile = GetMapFolderName(pWorldName) + "player";
            }
            if (File.Exists(playerFile))
            {
                CSerializedPlayer loadData = LoadJsonData<CSerializedPlayer>(playerFile);
                if (loadData == null)
                {
                    Debug.LogError("Can not load player, attempting to restart...");
                    CSingleton<CCraftingDead>.Instance.LoadGameScene();
                    return;
                }
                CSingleton<CInGameController>.Instance.playerManager.Load(loadData);
            }
        }

        public void SaveNPCs(string pWorldName, bool isSave = true)
        {
            SerializedNPCs npcData = CSingleton<CInGameController>.Instance.npcManager.Save();
            string npcFile;
            if (isSave)
            {
                npcFile = actualNpcFileName;
            }
            else
            {
                npcFile = GetMapFolderName(pWorldName) + "NPC";
            }
            SaveJsonData(npcFile, npcData);
        }

        /// <summary>
        /// Unlike the world and player loads, the result of LoadJsonData goes to the NPC manager
        /// without a null check, together with pVersion.
        /// </summary>
        public void LoadNPCs(string pWorldName, int pVersion, bool isSave = true)
        {
            string npcFile;
            if (isSave)
            {
                npcFile = actualNpcFileName;
            }
            else
            {
                npcFile = GetMapFolderName(pWorldName) + "NPC";
            }
            if (File.Exists(npcFile))
            {
                SerializedNPCs loadData = LoadJsonData<SerializedNPCs>(npcFile);
                CSingleton<CInGameController>.Instance.npcManager.Load(loadData, pVersion);
            }
        }

        /// <summary>
        /// Builds the same path as GetChunkFullFileName, current world folder plus chunk name.
        /// </summary>
        public bool IsChunkInDisk(CPosition3 pos)
        {
            return File.Exists(actualWorldFolderName + GetChunkFileName(pos));
        }

        /// <summary>
        /// Synchronous save-mode read; returns null when the file is absent or cannot be read or
        /// parsed.
        /// </summary>
        public CSerializedChunk LoadChunkFromDisk(CPosition3 pos)
        {
            string path = GetChunkFullFileName(pos);
            if (File.Exists(path))
            {
                return LoadJsonData<CSerializedChunk>(path);
            }
            return null;
        }

        /// <summary>
        /// Adds a line to the log buffer with the chunk and its current block count before queueing
        /// the write.
        /// </summary>
        public void SaveChunk(CChunk pChunk, string pWorldName, bool isSave = true)
        {
            Log("SaveChunk: " + pChunk + " blocks: " + pChunk.currentBlocks.Count);
            string chunkFile;
            if (isSave)
            {
                // In save mode, the file name comes from the chunk itself, placed in the current
                // world folder, so chunks made before a rename save under the new name.
                chunkFile = GetNewSaveFile(pChunk.saveFileName);
            }
            else
            {
                chunkFile = GetMapFolderName(pWorldName) + GetChunkFileName(pChunk.position);
            }
            SaveJsonData(chunkFile, pChunk.CreateSaveData());
        }

        /// <summary>
        /// A map whose value is zero takes the older path that tries every vertical slot; any other
        /// value loads only the slots whose bits are set.
        /// </summary>
        public void LoadVerticalChunks(int pChunkPosX, int pChunkPosZ, CBitField64 pChunksMap, CWorld pWorld, ESource pSource, bool isSave = true)
        {
            if ((ulong)pChunksMap == 0L)
            {
                LoadVerticalChunksOld(pChunkPosX, pChunkPosZ, pWorld, pSource, isSave);
            }
            else
            {
                LoadVerticalChunksNew(pChunkPosX, pChunkPosZ, pChunksMap, pWorld, pSource, isSave);
            }
        }

        /// <summary>
        /// Walks bits 63 down to 0, so chunks load from the top down. Bit i gives y = i *
        /// CChunk.LENGTH; for example bit 3 loads the chunk whose y is three chunk lengths up.
        /// Slots whose file is absent are skipped by the called load method.
        /// </summary>
        private void LoadVerticalChunksNew(int pChunkPosX, int pChunkPosZ, CBitField64 pChunksMap, CWorld pWorld, ESource pSource, bool isSave)
        {
            Log("CStorage.LoadVerticalChunksNew: [" + pChunkPosX + ", " + pChunkPosZ + "]");
            CPosition3 chunkPosition = new CPosition3(pChunkPosX, 0, pChunkPosZ);
            for (int i = 63; i >= 0; i--)
            {
                if (pChunksMap.GetBit(i))
                {
                    chunkPosition.y = i*CChunk.LENGTH;
                    if (isSave)
                    {
                        LoadChunkFromSave(pWorld, chunkPosition, pSource);
                    }
                    else
                    {
                        LoadChunkFromMap(pWorld, chunkPosition, pSource);
                    }
                }
            }
        }

        /// <summary>
        /// Tries y = 0, CChunk.LENGTH, 2 * CChunk.LENGTH and so on while y stays below 64, bottom
        /// up, and relies on absent files being skipped.
        /// </summary>
        private void LoadVerticalChunksOld(int pChunkPosX, int pChunkPosZ, CWorld pWorld, ESource pSource, bool isSave)
        {
            Log("CStorage.LoadVerticalChunksOld: [" + pChunkPosX + ", " + pChunkPosZ + "]");
            if (isSave)
            {
                CPosition3 chunkPosition = new CPosition3(pChunkPosX, 0, pChunkPosZ);
                while (chunkPosition.y < 64)
                {
                    LoadChunkFromSave(pWorld, chunkPosition, pSource);
                    chunkPosition.y += CChunk.LENGTH;
                }
            }
            else
            {
                CPosition3 chunkPosition = new CPosition3(pChunkPosX, 0, pChunkPosZ);
                while (chunkPosition.y < 64)
                {
                    LoadChunkFromMap(pWorld, chunkPosition, pSource);
                    chunkPosition.y += CChunk.LENGTH;
                }
            }
        }

        /// <summary>
        /// Synchronous read from the map folder named after the world. If the file exists but
        /// cannot be parsed, LoadJsonData returns null, and that null is passed to
        /// CreateBlocksFromSave.
        /// </summary>
        public void LoadChunkFromMap(CWorld pWorld, CPosition3 pChunkPosition, ESource pSource)
        {
            string chunkFile = GetMapFolderName(pWorld.worldName) + GetChunkFileName(pChunkPosition);
            if (File.Exists(chunkFile))
            {
                pWorld.CreateBlocksFromSave(LoadJsonData<CSerializedChunk>(chunkFile), pChunkPosition, pSource);
            }
        }

        /// <summary>
        /// Same as LoadChunkFromMap but reads from the current world folder and adds a line to the
        /// log buffer first.
        /// </summary>
        public void LoadChunkFromSave(CWorld pWorld, CPosition3 pChunkPosition, ESource pSource)
        {
            Log("LoadChunkFromSave: " + pChunkPosition + ", " + pSource);
            string chunkFile = GetChunkFullFileName(pChunkPosition);
            if (File.Exists(chunkFile))
            {
                pWorld.CreateBlocksFromSave(LoadJsonData<CSerializedChunk>(chunkFile), pChunkPosition, pSource);
            }
        }

        /// <summary>
        /// Returns file names without the .txt extension, the form LoadPoi and SavePoi take.
        /// </summary>
        public List<string> GetSavedPOI()
        {
            List<string> list = new List<string>();
            if (Directory.Exists(savePOIFolderName))
            {
                string[] files = Directory.GetFiles(savePOIFolderName, "*.txt", SearchOption.TopDirectoryOnly);
                foreach (string file in files)
                {
                    list.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            return list;
        }

        /// <summary>
        /// Lists every folder under Maps, including those without the ok marker that GetSavedWorlds
        /// would delete.
        /// </summary>
        public List<string> GetSavedMaps()
        {
            List<string> list = new List<string>();
            if (Directory.Exists(mapFolderName))
            {
                string[] folders = Directory.GetDirectories(mapFolderName);
                foreach (string folder in folders)
                {
                    list.Add(new DirectoryInfo(folder).Name);
                }
            }
            return list;
        }

        /// <summary>
        /// Queues the write into the Resources POIData folder, so LoadPoi can find the file by the
        /// same name through Resources.
        /// </summary>
        public void SavePoi(CSerializedPoi pData, string pPoiName)
        {
            SaveJsonData(savePOIFolderName + pPoiName + ".txt", pData);
        }

        /// <summary>
        /// Resources.Load returns null when no asset exists at that path, and reading text from it
        /// then throws a NullReferenceException.
        /// </summary>
        public static CSerializedPoi LoadPoi(string pPoiName)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(savePOIResourcesFolderName + pPoiName);
            return JsonUtility.FromJson<CSerializedPoi>(textAsset.text);
        }

        /// <summary>
        /// Reads on the calling thread. Any read or parse exception is logged to the buffer and as
        /// a warning, and default(T) is returned, which is null because T is a class.
        /// </summary>
        private T LoadJsonData<T>(string pSaveFile) where T : JsonSerializableBase
        {
            try
            {
                string text;
                using (StreamReader streamReader = File.OpenText(pSaveFile))
                {
                    text = streamReader.ReadToEnd();
                }
                return JsonUtility.FromJson<T>(text);
            }
            catch (Exception e)
            {
                Log(e.Message);
                CDebug.LogWarning(e.Message + " (tato chyba by nemala byt problem)");
            }
            return default(T);
        }

        /// <summary>
        /// Queues a read by position. The parse and pOnLoadAction run on whichever thread runs the
        /// callback, and only when the file exists.
        /// </summary>
        private void LoadJsonChunkData(CPosition3 pChunkPosition, Action<CSerializedChunk> pOnLoadAction)
        {
            JsonLoadChunkArgsByPosition loadArgs = new JsonLoadChunkArgsByPosition()
            {
                action = str => pOnLoadAction(JsonUtility.FromJson<CSerializedChunk>(str)),
                position = pChunkPosition
            };
            threadManager.InvokeAsync(jsonReadChunkByPositionCallback, loadArgs);
        }

        /// <summary>
        /// Queues a read by file name, applying the rename redirect; a missing file ends in a
        /// warning and pOnLoadAction is not called.
        /// </summary>
        private void LoadJsonChunkData(string pSaveFile, Action<CSerializedChunk> pOnLoadAction)
        {
            JsonLoadChunkArgsByName loadArgs = new JsonLoadChunkArgsByName()
            {
                action = str => pOnLoadAction(JsonUtility.FromJson<CSerializedChunk>(str)),
                fileName = pSaveFile
            };
            threadManager.InvokeAsync(jsonReadChunkCallback, loadArgs);
        }

        /// <summary>
        /// Returns right after queueing. The object is turned into JSON only when the callback
        /// runs, so changes made to it before then end up in the file.
        /// </summary>
        private void SaveJsonData(string pSaveFile, JsonSerializableBase pClass)
        {
            JsonSaveArgs saveArgs = new JsonSaveArgs()
            {
                data = pClass,
                fileName = pSaveFile
            };
            threadManager.InvokeAsync(jsonSaveCallback, saveArgs);
        }
    }

    /// <summary>
    /// Common base for every type this class writes or reads as JSON; LoadJsonData requires its
    /// type argument to derive from it.
    /// </summary>
    public abstract class JsonSerializableBase
    {
        protected JsonSerializableBase()
        {
        }
    }
}

/*
 * Migrates a save from the version it was written in to the newest one by walking an ordered list
 * of version handlers. UpdateSave loads the matching handler, lets each later handler Update from
 * the one before it, and calls Setup only on the last handler, once every step has succeeded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gravity.Chicken
{
    public class GameSaveManager
    {

        private List<IGameSave> versionList;

        public GameSaveManager()
        {
            versionList = new List<IGameSave>();
        }

        public bool UpdateSave(string versionString)
        {
            var saveHandler = versionList.Find(x => {
                return x.VersionString == versionString;
            });

            // 找不到对应的版本
            if (saveHandler == null)
            {
                return false;
            }

            saveHandler.Load();

            // 最新版本
            if (saveHandler == versionList.Last())
            {
                saveHandler.Setup();
                return true;
            }

            var prevSave = saveHandler;
            IGameSave currSave = null;

            // For a list v1, v2, v3 and a v1 save: v1 loads, v2 updates from v1, v3 updates from
            // v2, and then v3 is set up.
            var nextIndex = versionList.IndexOf(saveHandler) + 1;

            for (int i = nextIndex; i < versionList.Count; i++)
            {
                currSave = versionList[i];

                var ret = currSave.Update(prevSave);

                if (!ret)
                {
                    Debug.LogErrorFormat("Update save failed. from {0} to {1}", prevSave.VersionString, currSave.VersionString);
                    return false;
                }
                Debug.LogFormat("Update save files. from {0} to {1}", prevSave.VersionString, currSave.VersionString);
                prevSave = currSave;
            }

            currSave.Setup();

            return true;
        }
    }
}

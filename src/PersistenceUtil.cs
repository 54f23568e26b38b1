/*
 * Static helpers that serialize T with one shared BinaryFormatter. Save and Load use files under
 * persistentDataPath, and SaveToAssets writes under dataPath. Load returns default(T) when the
 * file is missing. LoadOrDelete also returns default(T) but deletes a file that fails to
 * deserialize or cast, so the next load starts fresh.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using UnityEngine;

public class PersistenceUtil<T> {
    static BinaryFormatter binaryFormatter = new BinaryFormatter();

    public static void Save(T persistable, string fileName) {
        using (FileStream file = File.OpenWrite(Application.persistentDataPath + "/" + fileName)) {
            binaryFormatter.Serialize(file, persistable);
        }

        if (Debug.isDebugBuild) {
            Debug.Log("PersistenceUtil - Save - persistable : " + persistable.ToString() + " to file \"" + fileName + "\"");
        }
    }

    public static void SaveToAssets(T persistable, string path, string fileName) {
        // path is joined to fileName without a separator, so it must end with "/" itself, e.g.
        // "Data/" plus "levels.dat".
        using (FileStream file = File.OpenWrite(Application.dataPath + "/" + path + fileName)) {
            binaryFormatter.Serialize(file, persistable);
        }

        if (Debug.isDebugBuild) {
            Debug.Log("PersistenceUtil - Save - persistable : " + persistable.ToString() + " to file " + path + "\"" + fileName);
        }
    }

    public static T Load(string fileName) {
        if (File.Exists(Application.persistentDataPath + "/" + fileName)) {
            using (FileStream file = File.OpenRead(Application.persistentDataPath + "/" + fileName)) {
                // The cast throws InvalidCastException if the file holds another type; Load does
                // not catch it.
                return (T)binaryFormatter.Deserialize(file);
            }
        }

        return default(T);
    }

    public static T LoadOrDelete(string fileName) {
        FileStream file = null;

        try {
            if (File.Exists(Application.persistentDataPath + "/" + fileName)) {
                file = File.OpenRead(Application.persistentDataPath + "/" + fileName);
                T result = (T)binaryFormatter.Deserialize(file);
                file.Close();

                return result;
            }
        }
        catch (System.Exception se) when (se is SerializationException || se is System.InvalidCastException) {
            Debug.LogException(se);
            if (file != null) {
                file.Close();
            }
            // With the file gone, the next load finds nothing and returns default(T).
            Delete(fileName);
        }

        return default(T);
    }

    public static void Delete(string fileName) {
        if (File.Exists(Application.persistentDataPath + "/" + fileName)) {
            File.Delete(Application.persistentDataPath + "/" + fileName);
        }
    }
}

// Stand-in for the outside cloud save: the "remote" copy is the file cloud.bin under
// persistentDataPath. At start it registers for changes and syncs the copy it holds; on a change
// it stores a new block.
using System;
using System.IO;
using UnityEngine;

namespace Cloud
{
    public class DataVersion
    {
    }

    public abstract class DataBehaviour : MonoBehaviour
    {
        public abstract int length();
        public abstract void fill(byte[] data, int start);
        public abstract void sync(byte[] data, int start, int size, DataVersion exVersion);
        public abstract void register_onchange(Action onchange);

        static string File_ { get { return Path.Combine(Application.persistentDataPath, "cloud.bin"); } }

        void Start()
        {
            register_onchange(Store);
            if (File.Exists(File_))
            {
                byte[] data = File.ReadAllBytes(File_);
                sync(data, 0, data.Length, new DataVersion());
            }
        }

        void Store()
        {
            byte[] data = new byte[length()];
            fill(data, 0);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(File_, data);
            Debug.Log("cloud: stored " + data.Length + " bytes");
        }
    }
}

/*
 * Wraps DriveInfo objects in read-only script-facing properties and gathers them into an indexed,
 * enumerable collection. Each Drive reads its DriveInfo on every property access, so values such
 * as free space reflect the moment of the call. Drives copies its source sequence into a list
 * once, in the constructor, so later changes to that sequence are not seen.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
namespace Wasabi.Runtime.Scripting {
    public sealed class Drive {
        private DriveInfo drive;

        internal Drive(DriveInfo drive) {
            this.drive = drive;
        }

        public long AvailableSpace {
            get { return drive.AvailableFreeSpace; }
        }
        public string DriveLetter {
            get { 
                // Takes the first character of the root directory path, so a root of "C:\" gives
                // "C" and a root of "/" gives "/".
                return Path.Substring(0,1);
            }
        }
        public int DriveType {
            // Returns the DriveType enum as its underlying integer value.
            get { return (int)drive.DriveType; }
        }
        public string FileSystem {
            get { return drive.DriveFormat; }
        }
        public long FreeSpace {
            get { return drive.AvailableFreeSpace; }
        }
        public int FreeSpaceInMB {
            // Shifting right by 20 divides by 1,048,576 and drops the remainder, so 5,000,000,000
            // bytes gives 4768.
            get { return (int)(drive.AvailableFreeSpace >> 20); }
        }
        public bool IsReady {
            get { return drive.IsReady; }
        }
        public string Path {
            get { return drive.RootDirectory.FullName; }
        }
        public Folder RootFolder {
            get {
                // Builds a new Folder on each access, so two reads never return the same object.
                return new Folder(drive.RootDirectory);
            }
        }
        public string ShareName {
            get { return drive.Name; }
        }
        public long TotalSize {
            get { return drive.TotalSize; }
        }
        public string VolumeName {
            get { return drive.VolumeLabel; }
        }
    }
    public sealed class Drives : IEnumerable<Drive> {
        private List<Drive> list = new List<Drive>();

        internal Drives(IEnumerable<DriveInfo> src) {
            foreach (DriveInfo d in src) {
                list.Add(new Drive(d));
            }
        }

        public int Count {
            get { return list.Count; }
        }
        public Drive this[int key] {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
            get { return list[key]; }
        }

        /// <summary>
        /// Both enumerators walk the list built in the constructor, which is what makes foreach
        /// work over this collection.
        /// </summary>
        IEnumerator<Drive> IEnumerable<Drive>.GetEnumerator() {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}

/*
 * Lists the cloud storage backends, with -1 reserved for an unrecognized one.
 */
namespace FoneSign.Class
{
    public enum CloudStorageType
    {
        Unkown = -1,
        DropBox = 0,
        GoogleDrive = 1,
        vDisk = 2
    }
}

/*
 * Kinds of storage objects the client can list, from files to drives.
 */
namespace TorbeRo.Client.IO
{
    public enum ObjectType
    {
        File,
        Folder,
        VirtualFolder,
        Bucket,
        Container,
        Share,
        Drive
    }
}

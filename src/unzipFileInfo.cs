/// <summary>
/// One member of an unpacked archive: its name and where its bytes lie in the stream that holds all
/// the members one after another.
/// </summary>
public struct unzipFileInfo
{
	public string nameFile;
	public string folderOwner;
	public long startOffset;
	public long endOffset;
}

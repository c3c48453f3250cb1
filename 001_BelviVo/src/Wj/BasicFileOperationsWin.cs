/*
 * Trash-bin deletion hands the given path unchanged to the native Recycle.VaS routine.
 */
using LanraVia.Files;

namespace Wj
{
	public class BasicFileOperationsWin : BasicFileOperations
	{
		private object rootPath;

		public BasicFileOperationsWin(string path)
		{
			rootPath = path;
		}

		public override void DeleteToTrashbin(string path)
		{
			BelviVo.Native.Recycle.VaS(path);
		}
	}
}

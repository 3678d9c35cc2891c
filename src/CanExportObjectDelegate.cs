using Kernel.Data;

namespace DELibrary
{
	/// <summary>
	/// Делегат, используемый для определения возможности экспорта объекта
	/// </summary>
	public delegate bool CanExportObjectDelegate(DMObject aObject);
}

/*
 * Numbered error kinds starting at 10000; FailToOpenDb becomes 10001 and RecordExist 10011 by
 * implicit increment.
 */
using System;

namespace Lorrerex.Engine.Shared.Class
{
	[Serializable]
	public enum ExceptionType
	{
		RuntimeError = 10000,
		FailToOpenDb,
        FailToOpenTable = 10005,
        FailToInsert = 10006,
        FailToUpdate = 10007,
        FailToDelete = 10008,
        FailToSave = 10009,
        BeingUsed = 10010,
        RecordExist
	}
}

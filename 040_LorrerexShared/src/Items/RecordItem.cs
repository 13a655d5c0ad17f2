/*
 * A bag of public string fields, all null until assigned, with no behavior.
 */
using System;

namespace Lorrerex.Shared.Items
{
    public class RecordItem
    {
        public string Module, UserId, EmpNo, Role, Operation, Action, 
            Key1, Key2, Key3, Location, Ip, File, Error;
    }
}

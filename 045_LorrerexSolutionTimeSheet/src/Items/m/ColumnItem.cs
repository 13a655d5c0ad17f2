using System;

namespace Lorrerex.Solution.TimeSheet.Items.m
{
    public class ColumnItem
    {
        public String Column { get; set; }

        public String Text { get; set; } // Локализованный текст

        public String Value { get; set; } // Значение 

        /// <summary>
        /// Kept as a string, not a bool, so callers must agree on the text that means editable.
        /// </summary>
        public String Editable { get; set; } // Доступно ли редактирование поля
    }
}

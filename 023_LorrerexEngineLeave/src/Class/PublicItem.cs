/*
 * Defines PublicItem, a PUBLIC table row pairing a DateTime with a description, and
 * PublicItemList, an ArrayList that builds those rows.
 */
using System;

namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("PUBLIC")]
    public class PublicItem
    {
        /// <summary>
        /// Date is a DateTime here, while most other records keep dates as strings.
        /// </summary>
        [Data.FieldAttribute("DATE", false)]
        public DateTime Date { get; set; }
        
        [Data.FieldAttribute("DESC", false)]
        public string Desc { get; set; }

        /// <summary>
        /// Because this constructor is declared, the class has no parameterless constructor, so
        /// both values are needed to create one.
        /// </summary>
        public PublicItem(DateTime Date, string Desc)
        {
            this.Date = Date;
            this.Desc = Desc;
        }
    }

    public class PublicItemList : System.Collections.ArrayList
    {
        /// <summary>
        /// Items come back as object, so readers must cast them to PublicItem.
        /// </summary>
        public void AddItem(DateTime date, string desc)
        {
            PublicItem Item = new PublicItem(date, desc);
            this.Add(Item);
        }
    }
}

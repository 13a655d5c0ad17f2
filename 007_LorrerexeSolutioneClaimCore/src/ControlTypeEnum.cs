/*
 * Lists the input control kinds a claim form field can use, each tagged through EnumDescription
 * with a control name such as Currency or Datepicker.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Values start at 1 and skip 5, so default(ControlTypeEnum), which is 0, matches no member.
    /// </summary>
    public enum ControlTypeEnum
    {
        [EnumDescription("Currency")]
        Dollar = 1,
        [EnumDescription("Datepicker")]
        Date = 2,
        [EnumDescription("Dropdownlist")]
        DropDown = 3,
        [EnumDescription("FileUpload")]
        SelectAttachFileForm = 4,
        [EnumDescription("Numeric")]
        Numeric = 6,
        [EnumDescription("ReadOnly")]
        ReadOnly = 7,
        [EnumDescription("Time")]
        Time = 8,
        [EnumDescription("Textbox")]
        Text = 9,
        [EnumDescription("Expenses")]
        Expenses = 10,
        [EnumDescription("CheckBox")]
        CheckBox =11,
        [EnumDescription("AutoComplete")]
        AutoComplete =12,
        [EnumDescription("AutoRunningNumber")]
        AutoRunningNumber = 13
    }
}

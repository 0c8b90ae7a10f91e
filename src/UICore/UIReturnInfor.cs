using System.Collections.Generic;

namespace UICore
{
    /// <summary>
    /// One entry of the return stack: the screen being opened and the stack-tracked screens it hid,
    /// lowest depth first.
    /// </summary>
    public class UIReturnInfor
    {
        public BaseUI willBeShowUI;
        public List<EUiId> listReturn;
    }
}

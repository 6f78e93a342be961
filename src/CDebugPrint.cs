namespace BelleTia
{
    /// <summary>
    /// Prints debug lines through CodeHelper.debugLog while CodeHelper.m_bDebug is set.
    /// </summary>
    public class CDebugPrint
    {
        CodeHelper m_codeHelper;

        public void init(CodeHelper codeHelper)
        {
            m_codeHelper = codeHelper;
        }

        public void print(string text)
        {
            if (m_codeHelper.m_bDebug)
                m_codeHelper.debugLog(new System.Text.StringBuilder(text).AppendLine());
        }
    }
}

namespace solroRio.PDFWriter
{
    /// <summary>
    /// 字体状态
    /// </summary>
    public class FontState
    {
        /// <summary>
        /// 字体
        /// </summary>
        public PDFFont Font;
        /// <summary>
        /// 字体大小
        /// </summary>
        public float FontSize;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="font">设置<seealso cref="FontState.Font"/></param>
        /// <param name="fontSize">设置<seealso cref="FontState.FontSize"/></param>
        public FontState(PDFFont font, float fontSize)
        {
            this.Font = font;
            this.FontSize = fontSize;
        }
    }
}

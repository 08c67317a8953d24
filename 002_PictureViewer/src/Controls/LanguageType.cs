/*
 * Lists the eleven interface languages that can be chosen, numbered 0 to 10 without gaps.
 */
namespace PictureViewer.Controls
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Each Language attribute pairs the name written in that language with a culture code, for
        /// example English with en-US.
        /// </summary>
        [Language("简体中文", "zh-CN")]
        Chinese = 0,    // 中文
        [Language("English", "en-US")]
        English = 1,    // 英文
        [Language("日本語", "ja-JP")]
        Japanese = 2,   // 日文
        [Language("한국어", "ko-KR")]
        Korean = 3,     // 韩文
        [Language("Русский", "ru-RU")]
        Russian = 4,    // 俄文
        [Language("Français", "fr-FR")]
        French = 5,     // 法文
        [Language("Deutsche", "de-DE")]
        German = 6,     // 德文
        [Language("ไทย", "th-TH")]
        Thai = 7,       // 泰文
        [Language("Tiếng Việt", "vi-VN")]
        Vietnamese = 8, // 越南文
        [Language("Español", "es-ES")]
        Spanish = 9,    // 西班牙文
        [Language("Português", "pt-PT")]
        Portuguese = 10 // 葡萄牙文
    }
}

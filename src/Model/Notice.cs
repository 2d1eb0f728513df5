/*
 * Notice: a lobby notice (promotion banner) as the server sends it: title, banner image hash and up
 * to two buttons (buttonValue = how many), each with a text, a link and a position.
 */
namespace BlackSurvival.Model
{
    public enum NoticeType { PROMOTION, NOTICE }

    public class Notice
    {
        public NoticeType type;
        public string title;
        public string imageHash;
        public int buttonValue;
        public string firstButtonInText, secondButtonInText;
        /// <summary>A web address (may hold {0} key and {1} nickname) or the name of a lobby action.</summary>
        public string linkInformationButtonFirst, linkInformationButtonSecond;
        public float posXButtonFirst, posYButtonFirst, posXButtonSecond, posYButtonSecond;
    }
}

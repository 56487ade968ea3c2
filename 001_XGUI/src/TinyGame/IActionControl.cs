namespace TinyGame
{
    /// <summary>
    /// An object that runs timed ExtraActions (see ExtraControlExtension) and hears their begin, steps, end and
    /// removal.
    /// </summary>
    public interface IActionControl
    {
        void OnActionControlBegin(ExtraAction extraAction);

        void OnActionControlUpdate(ExtraAction extraAction);

        void OnActionControlComplete(ExtraAction extraAction);

        void OnActionControlRemove(ExtraAction extraAction);
    }
}

/*
 * Declares the window-state values and the three plate-camera modes: recognise and save, recognise
 * only, or manual entry.
 */
namespace WeighbrideLib.Model
{
    public enum WindowStateEnum
    {
        Normal,
        Minimized,
        Maximized
    }
    public enum TypeLpr
    {
        ANPRSave, //  anpr, с сохранением в базу
        ANPRNoSave, // не сохранять данные
        NPRManull // camera - manual, без распознавания
    }
}

namespace Accountant_Classes.Interface
{
    /// <summary>
    /// Sperrt mehrere Datensätze gemeinsam; IMultiRowLockerSupport reicht ihn weiter.
    /// </summary>
    public interface IMultiRowLocker
    {
    }
}

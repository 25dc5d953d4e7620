namespace IvmeOlcer.Helpers
{
    /// <summary>
    /// Saatlik is read as the step count of the newest AdimBilgi row.
    /// </summary>
    public interface IStepCounter
    {
        int Steps { get; set; }
        int Saatlik { get; set; }
        int SonAktivite { get; set; }

        void InitSensorService();
        void StopSensorService();
    }
}

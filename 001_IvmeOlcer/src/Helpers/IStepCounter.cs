namespace IvmeOlcer.Helpers
{
    /// <summary>
    /// Saatlik is read as the current hour's step count.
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

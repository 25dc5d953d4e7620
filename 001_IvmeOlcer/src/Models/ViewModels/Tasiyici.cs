/*
 * A generic key-value pair; the statistics view models use it with a day key and a summed value.
 */
namespace IvmeOlcer.Models.ViewModels
{
    public class Tasiyici<T, V>
    {
        public T Key { get; set; }
        public V Value { get; set; }
    }

}

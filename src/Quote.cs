/*
 * Holds one parsed row of Process.txt: name, price, change and volume.
 */
namespace Processing
{
    class Quote
    {
        public string _name { get; set; }
        public double _price { get; set; }
        public double _change { get; set; }
        public int _volume { get; set; }
    }
}

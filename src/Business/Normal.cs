/*
 * Declares an empty class Normal with only a parameterless constructor.
 */
using System.Windows;

namespace FarStat.Business
{
    class Normal
    {
        public Normal()
        {

        }
    }
}

/*
 * Lets XAML supply a typed int: ProvideValue returns the Value given to the constructor or set
 * later.
 */
using System;
using System.Windows.Markup;

namespace Calvelix.MarkupExtensions
{
    public class Int32Extension : MarkupExtension
    {
        public int Value { get; set; }
    
        public Int32Extension(int value)
        {
            Value = value;
        }
    
        public override object ProvideValue(IServiceProvider sp)
             => Value;
    }
}

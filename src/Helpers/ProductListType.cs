/*
 * Names two kinds of product list; values start at 1, so zero matches neither.
 */
using Prism.Mvvm;

namespace MobileEltaRaSale.Helpers
{
    public enum ProductListType
    {
        Category = 1,
        Specodes = 2,
        
    }
}

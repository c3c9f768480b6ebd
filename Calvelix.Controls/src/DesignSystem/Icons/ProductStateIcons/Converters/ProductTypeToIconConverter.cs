/*
 * Builds a new product icon control from a multi-binding's values. Convert maps the non-null
 * values by runtime type and reads a product type, an active flag and a solid brush from that map;
 * any of these that is missing falls back to its default. The flag chooses which factory switch
 * creates the icon. The icon is then auto-sized and painted with the brush.
 */
using Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;
using Calvelix.Controls.DesignSystem.Icons.ProductStateIcons.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStateIcons.Converters;

public class ProductTypeToIconConverter : IMultiValueConverter
{
    public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null values array yields no icon instead of an exception.
        if (value == null)
        {
            return null;
        }
            
        // Keys are exact runtime types, so two bound values of one type, such as two booleans,
        // make ToDictionary throw.
        var typeToObjectMap = value.Where(v => v != null).ToDictionary(v => v.GetType(), v => v);

        var productType = GetValueOf<ProductType>(typeToObjectMap);
        // A missing flag reads as false and selects the default icon.
        var isProductActive = GetValueOf<bool>(typeToObjectMap);
        var brush = GetValueOf<SolidColorBrush>(typeToObjectMap);

        // Each call builds a new control, since a WPF element can have only one parent.
        var icon = isProductActive
            ? GetActiveIcon(productType)
            : GetDefaultIcon(productType);

        // In WPF layout, NaN means automatic size, so the container decides the icon's dimensions.
        icon.Width = double.NaN;
        icon.Height = double.NaN;
        icon.Brush = brush;

        return icon;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();

    /// <summary>
    /// Returns default(T) when no bound value has exactly type T.
    /// </summary>
    private static T GetValueOf<T>(Dictionary<Type, object> dictionary)
    {
        if (dictionary.TryGetValue(typeof(T), out var value))
        {
            return (T)value;
        }

        return default;
    }

    /// <summary>
    /// Product types with no mapping here throw NotSupportedException.
    /// </summary>
    private static IconBase GetDefaultIcon(ProductType type) => type switch
    {
        ProductType.Vpn => new VpnProductDefaultIcon(),
        ProductType.Alert => new AlertProductDefaultIcon(),
        ProductType.AlternativeId => new AltIdProductDefaultIcon(),
        ProductType.Antivirus => new AntivirusProductDefaultIcon(),
        ProductType.Search => new SearchProductDefaultIcon(),
        ProductType.CleanWeb => new CleanWebProductDefaultIcon(),
        ProductType.DedicatedIp => new DedicatedIpProductDefaultIcon(),
        _ => throw new NotSupportedException($"Unsupported ProductStateType: {type}")
    };

    private static IconBase GetActiveIcon(ProductType type) => type switch
    {
        ProductType.Vpn => new VpnProductActiveIcon(),
        ProductType.Alert => new AlertProductActiveIcon(),
        ProductType.AlternativeId => new AltIdProductActiveIcon(),
        ProductType.Antivirus => new AntivirusProductActiveIcon(),
        ProductType.Search => new SearchProductActiveIcon(),
        ProductType.CleanWeb => new CleanWebProductActiveIcon(),
        ProductType.DedicatedIp => new DedicatedIpProductActiveIcon(),
        _ => throw new NotSupportedException($"Unsupported ProductStateType: {type}")
    };
}

// Stand-in for the MaterialDesignThemes.Wpf package, which the package registry does not serve.
// LaunchPad only uses Chip as a button whose Height it sets (the reply quote). No Material Design
// styles, themes or resources are provided: Chip looks like a plain WPF Button.
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// A compact button (in the real package a rounded "chip"); here a plain <see cref="Button"/>.
    /// </summary>
    public class Chip : Button
    {
    }
}


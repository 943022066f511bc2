using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonLibrary.AreaSetting;
using CommonLibrary.Behaviors;

namespace AreaSettingExample
{
    /// <summary>
    /// Hosts the area-setting control beside a watched TextBox; runs on Windows only.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            AreaSettingControl areaSetting = new AreaSettingControl();
            // The control raises HitmapChangedEvent without a null check, so a caller must subscribe.
            areaSetting.HitmapChangedEvent += str => Console.WriteLine("HitmapChangedEvent: " + str);
            areaSetting.SetAreaSettingPopup(new Dictionary<Guid, string>());

            TextBox textBox = new TextBox();
            TextChangedBehavior behavior = new TextChangedBehavior { TextBox = textBox };
            behavior.Attach(textBox);

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(textBox, Dock.Top);
            panel.Children.Add(textBox);
            panel.Children.Add(areaSetting);

            Window window = new Window { Title = "Area setting", Content = panel, SizeToContent = SizeToContent.WidthAndHeight };
            window.Closed += (sender, e) => Console.WriteLine("IsTextBoxChanged: " + behavior.IsTextBoxChanged);

            new Application().Run(window);
        }
    }
}

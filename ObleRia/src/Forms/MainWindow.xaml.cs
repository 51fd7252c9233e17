/*
 * Ties the main window to a system tray icon. Closing the window hides it and shows the icon, and
 * minimizing removes it from the taskbar and shows the icon with a balloon. The tray menu's Open
 * item brings the window back; a double-click only restores its state. The icon is created once in
 * the constructor and is also exposed through TrayIcon. MenuExit_Click and CloseButton_Click
 * dispose it and set mTrayIcon to null, which is how OnClosing tells a real exit from a close to
 * the tray.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using ObleRia.Properties;
using ObleRia.Core;
using SolriFen;
using SolriFen.Core;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;
using Application = System.Windows.Application;
using System.Data.SqlClient;

namespace ObleRia.Forms
{
    public partial class MainWindow
    {
        /// <summary>
        /// This is null after an exit handler has disposed the icon. Every method here that touches
        /// the icon checks it for null first.
        /// </summary>
        private NotifyIcon mTrayIcon;
        /// <summary>
        /// This refers to the same icon but keeps the reference after mTrayIcon is set to null.
        /// </summary>
        public NotifyIcon TrayIcon;

        public MainWindow()
        {
            // The icon starts hidden (NotifyIcon.Visible defaults to false) until the window is
            // minimized or closed.
            InitializeComponent();
            InitTray();
        }

        /**
         * Инициализация иконки в трее
        */
        private void InitTray()
        {
            mTrayIcon = new NotifyIcon();

            TrayIcon = mTrayIcon;
            mTrayIcon.Icon = Properties.Resources.ic_launcher_trade_mini;
            mTrayIcon.MouseDoubleClick += mTrayIcon_MouseDoubleClick;
            mTrayIcon.MouseClick += mTrayIcon_MouseClick;

            ContextMenu contextMenu = new ContextMenu();
            // Index orders the menu: Open first, Exit second.
            MenuItem MenuOpen = new MenuItem
            {
                Index = 0,
                Text = @"Открыть"
            };
            MenuOpen.Click += MenuOpen_Click;

            MenuItem MenuExit = new MenuItem
            {
                Index = 1,
                Text = @"Выход"
            };
            MenuExit.Click += MenuExit_Click;

            // Once a balloon tip closes, this hides the icon. It is not disposed, because the next
            // minimize or close to the tray shows it again.
            mTrayIcon.BalloonTipClosed += (sender, e) =>
            {
                var thisIcon = (NotifyIcon)sender;
                thisIcon.Visible = false;
            };

            contextMenu.MenuItems.AddRange(new[] { MenuOpen, MenuExit });
            mTrayIcon.ContextMenu = contextMenu;
        }

        void MenuOpen_Click(object sender, EventArgs e)
        {
            if (mTrayIcon != null)
            {
                // Normal state is set before Show so the window does not reappear minimized. The
                // icon is then hidden.
                this.WindowState = WindowState.Normal;
                this.Show();
                mTrayIcon.Visible = false;
            }
        }

        void MenuExit_Click(object sender, EventArgs e)
        {
            if (mTrayIcon != null)
            {
                Application.Current.Shutdown();
                mTrayIcon.Visible = false;
                mTrayIcon.Dispose();
                // Shutdown closes the window after this handler returns; with no icon, OnClosing
                // and Window_Closed leave the disposed one alone.
                mTrayIcon = null;
            }
        }

        void mTrayIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }


        void mTrayIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // This only changes the window state; a window hidden by OnClosing stays hidden,
            // because Show is not called.
            this.WindowState = WindowState.Normal;
        }



        /**
         * Событие при изменении состояния
         */
        private void Window_StateChanged(object sender, System.EventArgs e)
        {
            CheckStateTrayIcon();
        }


        /**
        * Событие при закрытии
        * позволяет перевести приложение в трей
        */
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // While the icon exists, closing is cancelled and becomes hiding to the tray. Once an
            // exit handler has set the icon to null, the close goes ahead.
            if (mTrayIcon != null)
            {
                mTrayIcon.Visible = true;
                e.Cancel = true;
                Hide();
            }
        }

        public void CheckStateTrayIcon()
        {
            if (mTrayIcon != null)
            {
                // When minimized, the window leaves the taskbar and the icon shows with a balloon;
                // closing the balloon hides the icon through the handler set in InitTray. A
                // maximized state changes nothing here.
                if (WindowState == WindowState.Minimized)
                {
                    this.ShowInTaskbar = false;
                    mTrayIcon.BalloonTipTitle = "FenroRia Server";
                    mTrayIcon.BalloonTipText = "FenroRia Server";
                    mTrayIcon.Text = "FenroRia Server";
                    mTrayIcon.ShowBalloonTip(10);
                    mTrayIcon.Visible = true;
                }
                else if (WindowState == WindowState.Normal)
                {
                    mTrayIcon.Visible = false;
                    this.ShowInTaskbar = true;
                }
            }
        }

        /**
        * При закрытии перевести приложение в трей
        */
        private void Window_Closed(object sender, System.EventArgs e)
        {
            if (mTrayIcon != null)
            {
                mTrayIcon.Visible = true;
                mTrayIcon.Dispose();
                // Closes App.host before shutdown, when it was published.
                App.host?.Close();
                
                Application.Current.Shutdown();
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (mTrayIcon != null)
            {
                mTrayIcon.Visible = false;
                mTrayIcon.Dispose();
                // The window closes after this handler returns, so OnClosing must find no icon.
                mTrayIcon = null;
                
                Application.Current.Shutdown();
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (mTrayIcon != null)
            {
                // This uses the same balloon and icon values as the minimized branch of
                // CheckStateTrayIcon.
                WindowState = WindowState.Minimized;
                mTrayIcon.BalloonTipTitle = "FenroRia Server";
                mTrayIcon.BalloonTipText = "FenroRia Server";
                mTrayIcon.Text = "FenroRia Server";
                mTrayIcon.ShowBalloonTip(10);
                mTrayIcon.Visible = true;
            }
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Maximized;
        }

        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // A new, non-modal AboutProgram window opens on each click.
            var about = new AboutProgram();
            about.Show();
        }

        private void DataBases_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}

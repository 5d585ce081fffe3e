/*
 * Code-behind for the about page. Its suggestions button opens the phone's email composer with a
 * fixed recipient and subject already filled in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace SyvaVo.Newspapers.Cn
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        private void SuggestionsButton_Click(object sender, RoutedEventArgs e)
        {
            var task = new EmailComposeTask{To = "suggestions@papers-app.example", Subject = "建议"};
            // If the composer can't be shown, the InvalidOperationException is swallowed and the
            // page stays as it was.
            try
            {
                task.Show();
            }
            catch(InvalidOperationException)
            {
                // Show no page
            }
        }
    }
}

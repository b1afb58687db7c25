using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Reflection;

namespace Application1
{
	public partial class PageAbout : PhoneApplicationPage
	{
		#region Constructor
		
		public PageAbout()
		{
			InitializeComponent();
		}

		public string AssemblyVersion
		{
			get
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				string s = assembly.FullName;
				string[] ar = s.Split(new char[] { ',' });
				return ar[1];
			}
		}
		#endregion
		
		#region Events
		
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			textBlockApplicationTitle.Text = App.AssemblyProduct;
			textBlockVersion.Text = string.Format("Product{0}", AssemblyVersion.Replace("=", " "));
		}
		
		private void applicationBarIconBack_Click(object sender, EventArgs e)
		{
			this.NavigationService.GoBack();
		}
		
		#endregion
	}
}

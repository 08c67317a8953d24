/*
 * Modal dialog whose two clickable elements close it, returning true or false from ShowDialog by
 * setting DialogResult.
 */
using System.Windows;
using System.Windows.Input;

namespace PictureViewer;

public partial class ChangeSaveWindow : Window {
	public ChangeSaveWindow() {
		InitializeComponent();
	}

	private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
		DialogResult = true;
	}

	private void Cancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
		DialogResult = false;
	}

}

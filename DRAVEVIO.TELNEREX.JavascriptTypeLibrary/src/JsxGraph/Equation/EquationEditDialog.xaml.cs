/*
 * Lets the user edit an equation while checking it live. An embedded HTML page is loaded into a
 * browser control. When the page finishes loading, or when the equation text box changes, the
 * expression is rewritten as a JavaScript function and passed to the page's evaluateJavascript.
 * Whatever text comes back, or the message of any thrown exception, is shown through the view
 * model's JavascriptError.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Equation
{
    /// <summary>
    ///   Interaction logic for EquationEditDialog.xaml
    /// </summary>
    public partial class EquationEditDialog
    {
        public EquationEditDialog(IMappingObject mappingObject)
        {
            InitializeComponent();
            browser.LoadCompleted += BrowserOnLoadCompleted;
            string html;
            // The page comes from an embedded resource; if the name does not match, the stream is
            // null and the StreamReader constructor throws.
            using (var sr = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JavascriptEval.htm"))
            {
                using (var reader = new StreamReader(sr))
                {
                    html = reader.ReadToEnd();
                }    
            }
            
            browser.NavigateToString(html);
            var viewModel = new EquationEditDialogViewModel(mappingObject, Close);
            ViewModel = viewModel;
            DataContext = viewModel;
            Icon = mappingObject.Icon;
        }

        private void BrowserOnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs navigationEventArgs)
        {
            // Text changes made before the page loaded were skipped by EvaluateExpression, so the
            // stored equation is checked once here.
            EvaluateExpression(ViewModel.Equation);
        }

        private EquationEditDialogViewModel ViewModel
        {
            get;
            set;
        }

        private void txtBoxEquation_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            if(txtBox == null)
            {
                return;
            }
            EvaluateExpression(txtBox.Text);
        }

        private void EvaluateExpression(string expression)
        {
            if(!browser.IsLoaded)
            {
                return;
            }

            var javascript = ParseFunctionExpression(expression);

            try
            {
                var error = (string)browser.InvokeScript("evaluateJavascript", javascript);
                ViewModel.JavascriptError = string.IsNullOrEmpty(error) ? string.Empty : error;
            }
            catch (Exception ex)
            {
                ViewModel.JavascriptError = ex.Message;
            }
        }

        /// <summary>
        /// Turns each ${name} binding into a local variable set to 1 and wraps everything as
        /// function(x) returning y; e.g. y = ${a}*x + ${b} becomes var fittingFunction =
        /// function(x){var a = 1;var b = 1;y = a*x + b;return y;}.
        /// </summary>
        private static string ParseFunctionExpression(string expression)
        {
            var eval = string.Empty;
            var matches = Regex.Matches(expression, "\\${\\w*}");
            var clone = (string)expression.Clone();
            for(var i = 0; i < matches.Count; i++)
            {
                var match = matches[i].Value;
                // Strips the leading ${ and the trailing }, so ${a} (length 4) gives Substring(2,
                // 1), which is a.
                var replacement = match.Substring(2, match.Length - 3);
                eval += "var " + replacement + " = 1;";
                clone = clone.Replace(match, replacement);
            }

            eval += clone + ";";
            
            eval += "return y;";
            eval = "var fittingFunction = function(x){" + eval + "}";
            return eval;
        }

    }
}

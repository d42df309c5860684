using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace DORVIZA.Tests
{
	/// <summary>
	/// Drives Windows Forms from a test: pumps the message loop, answers modal dialogs from inside
	/// their loop, and reaches the controls and handlers that the forms keep to themselves.
	/// </summary>
	internal static class Ui
	{
		public static bool Until(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < 10000)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return condition();
		}

		/// <summary>
		/// Runs answer on the next shown form of type T, from the message loop that shows it.
		/// </summary>
		public static System.Windows.Forms.Timer WhenShown<T>(Action<T> answer) where T : Form
		{
			return WhenShown(delegate(Form form) { return form is T; }, delegate(Form form) { answer((T)form); });
		}

		/// <summary>
		/// The timer that watches stops once it has answered.
		/// </summary>
		public static System.Windows.Forms.Timer WhenShown(Func<Form, bool> match, Action<Form> answer)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Visible && match(form))
					{
						timer.Stop();
						answer(form);
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}

		/// <summary>
		/// Answers the next message box with the button that gives the result.
		/// </summary>
		public static System.Windows.Forms.Timer AnswerMessage(DialogResult result)
		{
			return WhenShown(delegate(Form form) { return form.GetType().Name == "MessageBoxForm"; }, delegate(Form form) { form.DialogResult = result; });
		}

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		public static object Call(object owner, string method, params object[] args)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo info = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (info != null)
					return info.Invoke(owner, args);
			}
			throw new MissingMethodException(owner.GetType().Name, method);
		}
	}
}

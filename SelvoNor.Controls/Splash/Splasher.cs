using System;
using System.Windows.Forms;
using System.Threading;
using SelvoNor.Utilities.Tools;

namespace SelvoNor.Controls.Splash
{
    /// <summary>
    /// Provides a way to show a splash screen.
    /// </summary>    
    public class Splasher
    {
        /// <summary>
        /// Static state shared by every caller, so at most one splash exists at a time. A non-null
        /// thread means a splash is in progress.
        /// </summary>
        static ISplashForm splashForm;
        static Thread thread;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Splasher()
        {
        }

        /// <summary>
        /// Runs on the splash thread. The form is created here so it belongs to this thread's
        /// message loop. Application.Run blocks until the form closes.
        /// </summary>
        private static void ShowThread(object state)
        {
            splashForm = (ISplashForm)Activator.CreateInstance((Type)state);

            if (splashForm is Form)
            {
                Application.Run((Form)splashForm);
            }
        }

        /// <summary>
        /// Shows a splash screen.
        /// </summary>
        /// <typeparam name="T">The splash form that should be displayed. This must be a <see cref="Form">Windows Form</see> and a <see cref="ISplashForm">ISplashForm</see>.</typeparam>
        public static void Show<T>() where T : Form, ISplashForm
        {
            Show(typeof(T));
        }

        /// <summary>
        /// Shows a splash screen.
        /// </summary>
        /// <param name="type">The splash form that should be displayed</param>
        public static void Show(Type type)
        {
            if (type == null)
            {
                throw new ArgumentException("Type cannot be null.");
            }

            if (!TypeUtils.IsImplementationOfInterface(type, typeof(ISplashForm)))
            {
                throw new ArgumentException(type.FullName + " is not a ISplashForm");
            }

            if (!TypeUtils.IsDerivedFrom(type, typeof(Form)))
            {
                throw new ArgumentException(type.FullName + " is not a Windows Form.");
            }

            // A second Show while a splash is in progress is ignored.
            if (thread != null) return;

            thread = new Thread(ShowThread);
            // A background thread does not keep the process alive. Windows Forms needs STA. The
            // cultures are copied so the splash formats text like the caller.
            thread.IsBackground = true;
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            thread.SetApartmentState(ApartmentState.STA);
      
            //Start waiting thread
            thread.Start(type);
        }

        /// <summary>
        /// Returns the active form.
        /// </summary>
        /// <returns>Returns null if no form exists otherwise an instance of Windows.Forms form is returned</returns>
        public static Form ActiveForm()
        {
            if(thread == null)
            {
                return null;
            }

            // The form is assigned on the splash thread, so just after Show it can still be null.
            if (splashForm == null)
            {
                return null;
            }

            try
            {
                if (splashForm is Form)
                {
                    return (Form)splashForm;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Closes the currently shown splash screen.
        /// </summary>
        public static void Close()
        {
            if (thread == null) return;
            // Just after Show the splash thread may not yet have made the form or its window, and
            // Invoke needs the window; wait for both while the thread runs.
            while (thread.IsAlive && (splashForm == null || !((Form)splashForm).IsHandleCreated))
            {
                Thread.Sleep(10);
            }
            if (splashForm == null) return;

            // Report runs on the caller's thread, before the close is marshalled.
            splashForm.Report();

            // Close must run on the thread that owns the form, so it goes through Invoke. Any
            // failure is ignored.
            try
            {
                ((Form)splashForm).Invoke(new MethodInvoker(((Form)splashForm).Close));
            }
            catch (Exception)
            {
            }
            // Clearing the state lets a later Show start a new splash.
            thread = null;
            splashForm = null;
        }

        /// <summary>
        /// Status report.
        /// </summary>
        public static string Status
        {
            // Returns an empty string when no splash form exists.
            get
            {
                if (splashForm == null)
                {
                    return string.Empty;
                }
                return splashForm.Status;
            }
            set
            {
                // Setting the status is ignored when no splash form exists.
                if (splashForm != null)
                {
                    splashForm.Status = value;
                }
            }
        }

        /// <summary>
        /// Milestone report.
        /// </summary>
        public static string Milestone
        {
            set
            {
                if (splashForm == null) return;
                splashForm.Milestone = value;

            }
        }
    }
}

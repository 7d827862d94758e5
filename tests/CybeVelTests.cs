using System.Collections.Generic;
using System.Windows.Forms;
using CybeVel;
using Xunit;

namespace SylaTra.Tests
{
    public class CybeVelTests
    {
        private static readonly Dictionary<string, string> Pages = new Dictionary<string, string>
        {
            { "/login.html", "<html><head><title>Login [LOGIN]</title></head><body>Sign in</body></html>" },
            { "/main.html", "<html><head><title>Main [MAIN]</title></head><body>Work</body></html>" },
            { "/both.html", "<html><head><title>[MAIN] [LOGIN]</title></head><body>Both</body></html>" },
            { "/popup.html", "<html><head><title>Popup</title><script>window.open('dialog.html');</script></head></html>" },
            { "/dialog.html", "<html><head><title>Notice</title></head><body>A notice</body></html>" },
        };

        [Fact]
        public void C1_StartAddressOpensWithThePageTitle()
        {
            using (PageServer server = new PageServer(Pages))
            {
                string url = server.Root + "login.html", bar = null, title = null, bare = null;
                Ui.Run(() =>
                {
                    bool noAddress = false;
                    // This runs for every form. On the first run it closes the window once the
                    // login page's title arrives. Once noAddress is set, it closes the window as
                    // soon as it is visible, because no page title will come.
                    Ui.Every(form =>
                    {
                        if (noAddress && form is FrmMain && form.Visible)
                        {
                            bare = Ui.Get<TextBox>(form, "txtURL").Text;
                            form.Close();
                        }
                        // The window takes the page's title as its own text, so this also waits
                        // out the load before the bar is read.
                        if (!(form is FrmMain) || form.Text != "Login [LOGIN]") return;
                        bar = Ui.Get<TextBox>(form, "txtURL").Text;
                        title = form.Text;
                        form.Close();
                    });
                    // The cast to object keeps the string array as Main's one argument, instead of
                    // letting it be spread out as the argument list.
                    Ui.Call(typeof(FrmMain), "Main", (object)new string[] { url });
                    // Started without an address, the window still opens, with an empty bar.
                    noAddress = true;
                    Ui.Call(typeof(FrmMain), "Main", (object)new string[0]);
                });
                Assert.Equal("Login [LOGIN]", title);
                Assert.Equal(url, bar);
                Assert.Equal("", bare);
            }
        }

        [Fact]
        public void C2_TitleSignalsHideAndShowTheAddressBar()
        {
            using (PageServer server = new PageServer(Pages))
            {
                List<string> seen = new List<string>();
                Ui.Run(() =>
                {
                    FrmMain main = new FrmMain();
                    main.weburl = server.Root + "main.html";
                    Panel bar = Ui.Get<Panel>(main, "paURL");
                    TextBox url = Ui.Get<TextBox>(main, "txtURL");
                    // Seen right after the form's own handler: the state it asked for (Mono's getter asks X,
                    // and a bare Xvfb never maximizes).
                    Ui.Get<AxSHDocVw.AxWebBrowser>(main, "minenorBrowser").TitleChange += (sender, e) =>
                        seen.Add(e.text + ": bar " + bar.Visible + ", " + Ui.Get<FormWindowState>(main, "window_state"));
                    main.Show();
                    // Navigation is asynchronous, so each step waits for the title before the next
                    // address is typed.
                    Ui.WaitFor(() => main.Text == "Main [MAIN]", "the [MAIN] page");

                    url.Text = server.Root + "login.html";
                    Ui.PressEnter(main, "txtURL_KeyPress", url);
                    Ui.WaitFor(() => main.Text == "Login [LOGIN]", "the [LOGIN] page");

                    url.Text = server.Root + "both.html";
                    Ui.PressEnter(main, "txtURL_KeyPress", url);
                    Ui.WaitFor(() => main.Text == "[MAIN] [LOGIN]", "the page with both signals");
                    main.Close();
                });
                // A [MAIN] title hides the bar and maximizes.
                Assert.Equal("Main [MAIN]: bar False, Maximized", seen[0]);
                // For the login page only the bar is pinned; the window state that follows is left
                // unchecked.
                Assert.StartsWith("Login [LOGIN]: bar True", seen[1]);
                // With both signals, [LOGIN] wins for the bar, while the maximized state that
                // [MAIN] asks for still holds.
                Assert.Equal("[MAIN] [LOGIN]: bar True, Maximized", seen[2]);
            }
        }

        [Fact]
        public void C3_AddressBarLoadsWhatIsTypedWithTheSchemeRule()
        {
            using (PageServer server = new PageServer(Pages))
            {
                Ui.Run(() =>
                {
                    FrmMain main = new FrmMain();
                    main.weburl = server.Root + "login.html";
                    main.Show();
                    TextBox url = Ui.Get<TextBox>(main, "txtURL");
                    Ui.WaitFor(() => main.Text == "Login [LOGIN]", "the start page");

                    url.Text = "127.0.0.1:" + server.Port + "/main.html";
                    Ui.PressEnter(main, "txtURL_KeyPress", url);
                    Assert.Equal(server.Root + "main.html", url.Text);
                    Ui.WaitFor(() => main.Text == "Main [MAIN]", "the typed page");

                    // An upper-case scheme still counts as a scheme, so the text is kept exactly
                    // as typed.
                    string upper = "HTTP://127.0.0.1:" + server.Port + "/login.html";
                    url.Text = upper;
                    Ui.PressEnter(main, "txtURL_KeyPress", url);
                    Assert.Equal(upper, url.Text);
                    Ui.WaitFor(() => main.Text == "Login [LOGIN]", "the page with its own scheme");
                    main.Close();
                });
            }
        }

        [Fact]
        public void C4_PopUpOpensTheModalDialogWithItsOwnBar()
        {
            using (PageServer server = new PageServer(Pages))
            {
                List<string> seen = new List<string>();
                int step = 0;
                Ui.Run(() =>
                {
                    FrmMain main = new FrmMain();
                    main.weburl = server.Root + "popup.html";
                    Ui.Every(form =>
                    {
                        FrmDlg dlg = form as FrmDlg;
                        if (dlg == null || !dlg.Visible) return;
                        TextBox bar = Ui.Get<TextBox>(dlg, "txtPath");
                        // The pop-up's window.open gives the relative name dialog.html. The
                        // dialog's bar shows it resolved against the opener's address.
                        if (step == 0 && dlg.Text == "Notice")
                        {
                            seen.Add(dlg.Modal + " " + bar.Text);
                            bar.Text = "127.0.0.1:" + server.Port + "/login.html";
                            Ui.PressEnter(dlg, "txtPath_KeyPress", bar);
                            // Enter in the dialog's bar adds the missing scheme, as in the main
                            // window.
                            seen.Add(bar.Text);
                            step = 1;
                        }
                        else if (step == 1 && dlg.Text == "Login [LOGIN]")
                        {
                            // F5 loads whatever the bar holds, not the page already shown.
                            bar.Text = server.Root + "main.html";
                            Ui.Get<Button>(dlg, "btnF5").PerformClick();
                            step = 2;
                        }
                        else if (step == 2 && dlg.Text == "Main [MAIN]")
                        {
                            bar.Text = "127.0.0.1:" + server.Port + "/dialog.html";
                            Ui.Get<Button>(dlg, "btnF5").PerformClick();
                            // F5 leaves a typed address as it is, so this one keeps its missing
                            // scheme.
                            seen.Add(bar.Text);
                            step = 3;
                            // The dialog is closed here so that the modal loop ends before the
                            // main form closes.
                            dlg.Close();
                        }
                    });
                    main.Show();
                    Ui.WaitFor(() => step == 3, "the pop-up dialog");
                    main.Close();
                });
                Assert.Equal(new[]
                {
                    "True " + server.Root + "dialog.html",
                    server.Root + "login.html",
                    "127.0.0.1:" + server.Port + "/dialog.html",
                }, seen);
            }
        }
    }
}

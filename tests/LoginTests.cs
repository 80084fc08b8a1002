/*
 * Checks login as seen from the client's static state and forms. A good login stores the server
 * address, user id and JSESSIONID cookie in Main, hides the login form, saves ADDR and fills the
 * main frame's tree. A bad password keeps the login form visible with the server's message, and no
 * Mainframe opens.
 */
using System.Linq;
using System.Windows.Forms;
using IMClient.OA.form;
using IMClient.OA.layout;
using Xunit;

namespace IMClient.Tests
{
    [Collection("ui")]
    public class LoginTests : System.IDisposable
    {
        private readonly UiFixture ui;

        public LoginTests(UiFixture ui)
        {
            this.ui = ui;
        }

        public void Dispose()
        {
            ui.CloseAll();
        }

        [Fact]
        public void LoginKeepsSessionAndOpensMainframe()
        {
            ui.LoginToMainframe("zhangsan");

            Assert.Equal(ui.Address, Main.address);
            Assert.Equal("zhangsan", Main.userId);
            Assert.StartsWith("JSESSIONID=", Main.cookies);
            Assert.False(ui.On(() => ui.Open<Main>().Visible));
            Assert.Equal(ui.Address, IMClient.OA.tools.SysProps.get("ADDR"));
        }

        [Fact]
        public void MainframeListsOtherUsersAndGroups()
        {
            Mainframe mainframe = ui.LoginToMainframe("zhangsan");

            TreeNodeCollection nodes = ui.On(() => mainframe.contacts.Nodes);
            // The first root node holds the other users only; zhangsan, the logged-in user, is not
            // listed there.
            Assert.Equal(new[] { "李四", "王五" }, ui.On(() => nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
            Assert.Equal(new[] { "全体同事" }, ui.On(() => nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
            Assert.Equal("办公室", Mainframe.deptInfo["10"]["deptName"].ToString());
            Assert.Equal("张三", Mainframe.personInfo["zhangsan"]["userName"].ToString());
        }

        [Fact]
        public void WrongPasswordIsRefusedWithMessage()
        {
            Main main = ui.Login("zhangsan", "wrong");

            // The server answers a wrong password with status 200 and success false, so this
            // message must come from the response body.
            Assert.Equal("用户名或密码错误", ui.On(() => main.msgLabel.Text));
            Assert.True(ui.On(() => main.Visible));
            Assert.Null(ui.Open<Mainframe>());
        }
    }
}

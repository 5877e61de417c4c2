/*
 * Checks two helpers without a server of the app: ConnectionService.CheckConnection against a
 * local TCP listener on port 80, and MGConverters.ConvertToList turning basket rows into order
 * lines with derived totals.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.ViewModels;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class HelperTests
    {
        [Fact]
        public void CheckConnectionAnswersWhetherAServerListensOnPort80()
        {
            // Binding loopback port 80 gives CheckConnection something to reach; the listener is
            // stopped in finally so a failed assert cannot leave the port held.
            var listener = new TcpListener(IPAddress.Loopback, 80);
            listener.Start();
            try
            {
                Assert.True(new ConnectionService().CheckConnection("localhost").Result);
            }
            finally
            {
                listener.Stop();
            }
            Assert.False(new ConnectionService().CheckConnection("http://localhost").Result);
        }

        [Fact]
        public void ConvertToListTurnsBasketLinesIntoOrderLinesThatDeriveTheirTotals()
        {
            Phone.Start();
            var basket = new ObservableCollection<CardLineViewModel>
            {
                new CardLineViewModel { material_id = 7, material_code = "M007", fich_line_amount = 2, fich_line_price = 14, fich_line_disc_amount = 3, fich_id = 5 },
                new CardLineViewModel { material_id = 9, fich_line_amount = 1, fich_line_price = 58 }
            };

            var lines = MGConverters.ConvertToList(basket);

            Assert.Equal(new[] { 7, 9 }, lines.Select(l => l.material_id));
            Assert.Equal(("M007", 2f, 5), (lines[0].material_code, lines[0].fich_line_amount, lines[0].fich_id));
            // Total is amount times price, 2 × 14 = 28; net total subtracts the discount amount,
            // 28 − 3 = 25.
            Assert.Equal(28f, lines[0].fich_line_total);
            Assert.Equal(25f, lines[0].fich_line_nettotal);
            // An empty basket yields an empty list of lines.
            Assert.Empty(MGConverters.ConvertToList(new ObservableCollection<CardLineViewModel>()));
        }
    }
}

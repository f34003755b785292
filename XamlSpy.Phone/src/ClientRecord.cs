/// <summary>
/// Holds one connection record of name, port, address and enabled flag, fixed at construction
/// because the setters are private, and round-trips it through pipe-separated text. ToString writes
/// name|port|address|Yes or No with the invariant culture. TryParse needs exactly four parts and an
/// invariant integer port, so "Phone|8080|host|Yes" gives port 8080 and enabled true, and any last
/// part other than Yes reads as false. A pipe inside name or address, or null text, makes TryParse
/// return false with a null record.
/// </summary>
internal sealed class ClientRecord {
    private string name;
    private int port;
    private string address;
    private bool enabled;

    public ClientRecord(string name, int port, string address, bool enabled) {
        this.SetName(name);
        this.SetPort(port);
        this.SetAddress(address);
        this.SetEnabled(enabled);
    }

   public string GetName() {
       return this.name;
   }

   private void SetName(string value) {
       this.name = value;
   }

   public int GetPort() {
       return this.port;
   }

   private void SetPort(int value) {
       this.port = value;
   }

   public string GetAddress() {
       return this.address;
   }

   private void SetAddress(string value) {
       this.address = value;
   }

   public bool IsEnabled() {
       return this.enabled;
   }

   private void SetEnabled(bool value) {
       this.enabled = value;
   }

   public override string ToString() {
       return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}", new object[]{ this.GetName(), GetPort(), GetAddress(), IsEnabled() ? "Yes" : "No" });
   }

   public static bool TryParse(string text, out ClientRecord record) {
        if (text != null) {
            string[] parts = text.Split(new char[]{ '|' });
            int port;
            if (parts.Length == 4 && int.TryParse(parts[1], global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out port)) {
                record = new ClientRecord(parts[0], port, parts[2], parts[3] == "Yes");
                return true;
            }
        }
        record = null;
        return false;
    }
}

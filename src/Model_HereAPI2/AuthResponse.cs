namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// Answer of the OAuth token request; the token is valid for Expires_in seconds.
    /// </summary>
    public class AuthResponse
    {
        public string Access_token { get; set; }
        public string Token_type { get; set; }
        public long Expires_in { get; set; }
    }
}

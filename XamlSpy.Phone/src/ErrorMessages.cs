/// <summary>
/// Each accessor returns one message text, looked up through StringTable.Get with its own fixed
/// integer key, so callers name a message by method instead of handling keys. Nothing is cached
/// here: every call passes its key again and returns whatever StringTable.Get gives back. Adding or
/// reordering accessors means keeping each method paired with its own key.
/// </summary>
internal static class ErrorMessages {
    public static string PathNotRelative() {
        return StringTable.Get(342503313);
    }

    public static string ClientServiceNotRunning() {
        return StringTable.Get(342503346);
    }

    public static string ClientIsNotBeingInitiatedErrorMessageFormat() {
        return StringTable.Get(342503391);
    }

    public static string Text04() {
        return StringTable.Get(342503173);
    }

    public static string Text05() {
        return StringTable.Get(342503241);
    }

    public static string Text06() {
        return StringTable.Get(342503281);
    }

    public static string Text07() {
        return StringTable.Get(342501549);
    }

    public static string Text08() {
        return StringTable.Get(342501589);
    }

    public static string Text09() {
        return StringTable.Get(342501619);
    }

    public static string Text10() {
        return StringTable.Get(342501397);
    }

    public static string Text11() {
        return StringTable.Get(342501441);
    }

    public static string Text12() {
        return StringTable.Get(342501488);
    }

    public static string Text13() {
        return StringTable.Get(342501798);
    }

    public static string Text14() {
        return StringTable.Get(342501818);
    }

    public static string Text15() {
        return StringTable.Get(342501863);
    }

    public static string Text16() {
        return StringTable.Get(342501639);
    }

    public static string Text17() {
        return StringTable.Get(342501676);
    }

    public static string Text18() {
        return StringTable.Get(342501710);
    }

    public static string Text19() {
        return StringTable.Get(342502017);
    }

    public static string Text20() {
        return StringTable.Get(342502038);
    }

    public static string Text21() {
        return StringTable.Get(342502099);
    }
}

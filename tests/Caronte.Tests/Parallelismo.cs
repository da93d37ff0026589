// I test usano finestre WinForms, la sessione del programma (AppCaronte.Session) e il suo caronte.db: uno alla volta.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VirtualTownEngine.DialogueEngineNS
{
    /// <summary>
    /// Обработчик выбранного ответа: реплика и номер ответа.
    /// </summary>
    public delegate void DlgCallbackFunction(DialogueMember dlgItem, int answer);
}

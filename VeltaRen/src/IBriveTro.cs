using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;

namespace VeltaRen
{
    /// <summary>
    /// A criteria plug-in. The scoring engine finds each class that implements this interface in
    /// the Plugins folder, by its id, and asks it to score the tasks of a project.
    /// </summary>
    public interface IBriveTro
    {
        string CriteriaName();
        string Author();
        string Description();
        string Version();
        string id();

        bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks);
        float GetScore();
        int GetMatched();
        int GetTotal();
        List<int> GetMarkedTasks();
        void Reset();
        string LastError();

        bool HasInputs();
        List<CriteriaInput> GetInputs();
        void SetInputs(List<CriteriaInput> inputs);

        ScoringStructure GetDefaultScoring();
        string AdditionalInformation();
        ScoreType CriteriaScoreType();
    }
}

SELECT flw.next_process_step, flw.successor_type
FROM job.t_job_step_flow flw
WHERE flw.job_id = ':jobId' AND flw.process_step_id = ':stepId'
ORDER BY flw.next_process_step

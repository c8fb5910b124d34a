SELECT stp.process_step_id, stp.process_step, stp.equipment_list, stp.description_short, stp.flow_attribute,
       stp.qty_process_start, stp.qty_process_end, stp.qty_checkin, stp.qty_yield, stp.qty_yield_total,
       stp.qty_fail, stp.qty_loss
FROM job.t_job_step stp
WHERE stp.job_id = ':jobId'
ORDER BY stp.process_step_id
